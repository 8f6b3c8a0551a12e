/*
 * Calls a named public method on the shared DataClass component by reflection and fires trueEvent
 * or falseEvent from its bool result, once on entry or on every frame. DoMethodCall resolves the
 * target through DoCache whenever the cached object differs from DataClass.Instance. It copies the
 * current FSM parameter values into a reused object array and invokes the method. ErrorCheck runs
 * the same lookup for the editor and checks parameter count, exact parameter types and a bool
 * return. When the lookup fails, the error is logged and the action finishes without sending
 * either event.
 */
using System;
using System.Reflection;
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory (ActionCategory.Logic)]
	public class PMDataClassBoolTest : FsmStateAction
	{
		private FsmObject behaviour;
		[Tooltip ("Name of the method to call on the component")]
		public FsmString methodName;
		[Tooltip ("Method paramters. NOTE: these must match the method's signature!")]
		public FsmVar[] parameters;

		public FsmEvent trueEvent;
		public FsmEvent falseEvent;
		// options

		[Tooltip ("Repeat every frame.")]
		public bool everyFrame;

		UnityEngine.Object cachedBehaviour;
		Type cachedType;
		MethodInfo cachedMethodInfo;
		ParameterInfo[] cachedParameterInfo;
		object[] parametersArray;
		string errorString;

		public override void OnEnter ()
		{
			// Sized to the configured parameter count on each entry and refilled on every call, so
			// everyFrame calls reuse it.
			parametersArray = new object[parameters.Length];

			DoMethodCall ();

			if (!everyFrame) {
				Finish ();
			}
		}

		public override void OnUpdate ()
		{
			DoMethodCall ();
		}

		void DoMethodCall ()
		{
			// if the behaviour instance has changed, re-cache the MethodInfo object
			if (cachedBehaviour != DataClass.Instance) {
				// If Instance is null but a scene search found an object, the test above stays
				// true, so the search repeats on each call.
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
					p.UpdateValue ();
					parametersArray [i] = p.GetValue ();
				}
                
				returnValue = cachedMethodInfo.Invoke (cachedBehaviour, parametersArray);
			}

			// The cast requires a bool return, which ErrorCheck demands; each call sends exactly
			// one of the two events.
			if ((bool)returnValue) {
				Fsm.Event (trueEvent);
			} else {
				Fsm.Event (falseEvent);
			}
		}

		bool DoCache ()
		{
			if (DataClass.Instance == null) {
				cachedBehaviour = UnityEngine.Object.FindObjectOfType<DataClass> ();
			} else {
				cachedBehaviour = DataClass.Instance;
			}

			if (cachedBehaviour == null) {
				errorString += "Behaviour is invalid!\n";
				Finish ();
				return false;
			}

			cachedType = cachedBehaviour.GetType ();
            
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

				// Types must be identical: an int variable for a float parameter is rejected, and
				// so is a derived type for a base-class parameter.
				if (!ReferenceEquals (pType, methodPType)) {
					return "Parameters do not match method signature.\nParameter " + (i + 1) + " (" + pType +
					       ") should be of type: " + methodPType;
				}
			}

			// the method must return a bool
			if (!ReferenceEquals (cachedMethodInfo.ReturnType, typeof(bool))) {
				return "Store Result is of the wrong type.\nIt should be of type: " + cachedMethodInfo.ReturnType;
			}

			return string.Empty;
		}
	}
}
