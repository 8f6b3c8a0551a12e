/*
 * Calls a named public method on the shared SubGameControl component by reflection and writes its
 * return value into the storeResult variable. The call happens in OnEnter, or in OnExit when
 * actionInStateExit is set; in both cases the action finishes at once on entry. DoMethodCall
 * re-resolves the target through DoCache whenever the cached object differs from
 * SubGameControl.Instance. It then fills a reused argument array from the FSM parameter variables.
 * ErrorCheck repeats the lookup for the editor and checks parameter count, exact parameter types
 * and that Store Result matches the return type.
 */
using System;
using System.Reflection;
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory (ActionCategory.Logic)]
	public class PMSubGameControl : FsmStateAction
	{
		private FsmObject behaviour;
		[Tooltip ("Name of the method to call on the component")]
		public FsmString methodName;
		[Tooltip ("Method paramters. NOTE: these must match the method's signature!")]
		public FsmVar[] parameters;
		[ActionSection ("Store Result")]
		[UIHint (UIHint.Variable)]
		[Tooltip ("Store the result of the method call.")]
		public FsmVar storeResult;
		public bool actionInStateExit;

		UnityEngine.Object cachedBehaviour;
		Type cachedType;
		MethodInfo cachedMethodInfo;
		ParameterInfo[] cachedParameterInfo;
		object[] parametersArray;
		string errorString;

		public override void OnEnter ()
		{
			// In exit mode, entry only finishes; the call then uses parameter values as they stand
			// when the state exits.
			if (!actionInStateExit) {
				parametersArray = new object[parameters.Length];

				DoMethodCall ();
			}

			Finish ();
		}

		public override void OnExit ()
		{
			if (actionInStateExit) {
				// Allocated here because OnEnter skipped sizing it in exit mode.
				parametersArray = new object[parameters.Length];

				DoMethodCall ();
			}
		}

		void DoMethodCall ()
		{
			// if the behaviour instance has changed, re-cache the MethodInfo object
			if (cachedBehaviour != SubGameControl.Instance) {
				// Cleared so the logged message holds only this attempt's lookup errors.
				errorString = string.Empty;

				if (!DoCache ()) {
					Debug.LogError (errorString);
					Finish ();
					return;
				}
			}
            
			// invoke the method on the component
			object returnValue = null;

			if (cachedParameterInfo.Length == 0) {
				returnValue = cachedMethodInfo.Invoke (cachedBehaviour, null);
			} else {
				// get parameters
				for (int i = 0; i < parameters.Length; i++) {
					var p = parameters [i];
					// Each variable is re-read per call, so values changed since entry are passed.
					p.UpdateValue ();
					parametersArray [i] = p.GetValue ();
				}
                
				// The result is then written to storeResult; a void method yields null, and null
				// is what gets stored.
				returnValue = cachedMethodInfo.Invoke (cachedBehaviour, parametersArray);
			}

			// get results
			storeResult.SetValue (returnValue);
		}

		bool DoCache ()
		{
			if (SubGameControl.Instance == null) {
				cachedBehaviour = UnityEngine.Object.FindObjectOfType<SubGameControl> ();
			} else {
				cachedBehaviour = SubGameControl.Instance;
			}

			if (cachedBehaviour == null) {
				errorString += "Behaviour is invalid!\n";
				Finish ();
				return false;
			}

			cachedType = cachedBehaviour.GetType ();
            
			// GetMethod by name finds public methods only and throws AmbiguousMatchException when
			// the name is overloaded.
			cachedMethodInfo = cachedType.GetMethod (methodName.Value);

			if (cachedMethodInfo == null) {
				errorString += "Method Name is invalid: " + methodName.Value + "\n";
				Finish ();
				return false;
			}

			cachedParameterInfo = cachedMethodInfo.GetParameters ();
            
			return true;
		}

		public override string ErrorCheck ()
		{
			errorString = string.Empty;
			DoCache ();

			// error from cache method - invalid behavior or method name
			if (!string.IsNullOrEmpty (errorString)) {
				return errorString;
			}

			// check if number of params match
			if (parameters.Length != cachedParameterInfo.Length) {
				return "Parameter count does not match method.\nMethod has " + cachedParameterInfo.Length +
				       " parameters.\nYou specified " + parameters.Length + " paramaters.";
			}
            
			// check if parameter types match
			for (int i = 0; i < parameters.Length; i++) {
				var param = parameters [i];
				var pType = param.RealType;

				var methodParam = cachedParameterInfo [i];
				var methodPType = methodParam.ParameterType;

				if (!ReferenceEquals (pType, methodPType)) {
					return "Parameters do not match method signature.\nParameter " + (i + 1) + " (" + pType +
					       ") should be of type: " + methodPType;
				}
			}

			// check if return types match up
			if (ReferenceEquals (cachedMethodInfo.ReturnType, typeof(void))) {
				// Void methods must have no Store Result variable. Other methods need a variable
				// of exactly the return type, so an int method with a float variable is rejected.
				if (!string.IsNullOrEmpty (storeResult.variableName)) {
					return "Method does not have return.\nSpecify 'none' in Store Result.";
				}
			} else if (!ReferenceEquals (cachedMethodInfo.ReturnType, storeResult.RealType)) {
				return "Store Result is of the wrong type.\nIt should be of type: " + cachedMethodInfo.ReturnType;
			}

			return string.Empty;
		}
	}
}
