/*
 * Merges a newer data body into an existing one, using a strategy taken from the incoming
 * DCFileData's DCFileVersionControlType. versionControl checks that both bodies exist and share a
 * runtime type. It then dispatches to overwrite, append or update and adopts the incoming version.
 * Append and update act only on bodies that are exactly a Hashtable or a Dictionary<string,
 * Hashtable>; the dictionary form merges each inner Hashtable key by key. DCFileBodyHashtable
 * applies the same three Hashtable merges to a wrapped table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DCFileBodyHashtable
{
	public Hashtable fileBody;

	public DCFileBodyHashtable(Hashtable body)
	{
		fileBody = body;
	}
	
	/// <summary> 다른 데이터의 것으로 데이타를 덮어씀 </summary>
	/// <param name="newData"> 덮어씌울 데이터 </param>
	public  void versionOverwrite(Hashtable newData)
	{
		fileBody.Clear();
		fileBody = new Hashtable(newData);
	}
	
	/// <summary>다른 데이터의 것으로 기존 데이타에 없는 것만 추가시킴 </summary>
	/// <param name="newData">비교할 데이터</param>
	public void versionAppend(Hashtable newData)
	{
		if (fileBody == null || newData == null) return;
		
		// Each key is cast to string, and existing keys keep their values, so {a:1} merged with
		// {a:5,b:2} gives {a:1,b:2}.
		foreach (string key in newData.Keys)
		{
			if (fileBody.ContainsKey(key) == false)
			{
				fileBody[key] = newData[key];
			}
		}
	}
	
	/// <summary>다른 데이터의 것으로 없는 키는 추가하고, 새 데이터에 없는 키는 삭제함</summary>
	/// <param name="newData">갱신할 데이터</param>
	public void versionUpdate(Hashtable newData)
	{
		List<string> delList = new List<string>();
		if (fileBody == null || newData == null)
			return;
		
		foreach (string key in newData.Keys)
		{
			if (fileBody.ContainsKey(key) == false)
			{
				fileBody[key] = newData[key];
			}
		}
		
		// Deletions are gathered first because removing from a Hashtable while enumerating its
		// Keys throws InvalidOperationException. For example, {a:1,b:2} updated with {b:9,c:3}
		// becomes {b:2,c:3}: c is added, b keeps 2, and a is removed.
		foreach (string key in fileBody.Keys)
		{
			if (newData.ContainsKey(key) == false)
			{
				delList.Add(key);
			}
		}
		
		foreach (string key in delList)
		{
			fileBody.Remove(key);
		}
		
		delList.Clear();
	}
}

/// <summary>
/// 파일에 값을 저장하는 방식에 대한 내용</summary>
public enum DCFileVersionControlType
{
	/// <summary>noControl과 같은 방식을 취함</summary>
	DCDefault = 0,
	noControl,
	/// <summary>파일을 갱신 시 기존 데이터 모두를 이전 버전의 파일에 덮어씌움 (롤백의 위험이 있음)</summary>
	overwrite,
	/// <summary>차이점이 없는 부분만을 대조하여 기존 파일에 없는 필드만 추가로 더해줌 (기존 필드의 데이터 갱신되지 않음)</summary>
	append,
	/// <summary>종합한 개념 (신규 추가, 대폭 개정 등...; 검증되지 않음)</summary>
	update,
}

[System.Serializable]
public class DCFileData
{
	public Version version;//파일 버전
	public string fileName;	// 파일 이름
	public string correntField; // 파일 경로: 또는 식별자

	/// <summary>
	/// Read only when this object is passed as the newVersion argument of versionControl; the
	/// receiving object's own value is not consulted.
	/// </summary>
	public DCFileVersionControlType versionControlType;

	public DateTime readTime;
	public DateTime writeTime;

	public object fileBody;

	public DCFileData()
	{
	}

	public DCFileData(Version ver, string name)
	{
		version = ver;
		fileName = name;
		versionControlType = DCFileVersionControlType.noControl;
	}

	public DCFileData(string name)
	{
		version = new Version(0,0,0);
		fileName = name;
		versionControlType = DCFileVersionControlType.noControl;
	}

	public DCFileData(Version ver, string name, DCFileVersionControlType cType)
	{
		version = ver;
		fileName = name;
		versionControlType = cType;
	}

	public DCFileData(string name, DCFileVersionControlType cType)
	{
		version = new Version(0, 0, 0);
		fileName = name;
		versionControlType = cType;
	}

	public DCFileData(string name, object body)
	{
		version = new Version(0, 0, 0);
		fileName = name;
		versionControlType = DCFileVersionControlType.noControl;
		fileBody = body;
	}

	public DCFileData(Version ver, string name, DCFileVersionControlType cType, object body)
	{
		version = ver;
		fileName = name;
		versionControlType = cType;
		fileBody = body;
	}

	public DCFileData(string name, DCFileVersionControlType cType, object body)
	{
		version = new Version(0, 0, 0);
		fileName = name;
		versionControlType = cType;
		fileBody = body;
	}

	public object FileBody
	{
		get { return fileBody; }
		set { fileBody = value; }
	}

	public virtual void versionControl(DCFileData newVersion)
	{
		// Nothing changes, version included, if the argument or either body is null, or if the two
		// bodies differ in runtime type.
		if (newVersion == null) return;
		
		if (fileBody == null || newVersion.FileBody == null) return;
		
		if (fileBody.GetType() != newVersion.FileBody.GetType()) return;
		
		// The incoming object's strategy picks the merge. DCDefault and noControl return before
		// the version is copied, so this object keeps its version.
		switch (newVersion.versionControlType)
		{
		case DCFileVersionControlType.DCDefault:
		case DCFileVersionControlType.noControl:
			return;
			
		case DCFileVersionControlType.overwrite:
			versionControlOverwrite(newVersion.fileBody);
			break;
			
		case DCFileVersionControlType.append:
			versionControlAppend(newVersion.fileBody);
			break;
			
		case DCFileVersionControlType.update:
			versionControlUpdate(newVersion.fileBody);
			break;
		}
		// Reached after every merge case, including when append or update met an unhandled body
		// type and left the body unchanged.
		version = newVersion.version;
	}
	
	void versionControlOverwrite(object newBody)
	{
		fileBody = newBody;
	}
	
	void versionControlAppend(object newBody)
	{
		// Matches exact runtime types only. The casts cannot give null here, because
		// versionControl already required both bodies to share one type.
		if (fileBody.GetType() == typeof(Hashtable))
		{
			hashtableVersionAppend(fileBody as Hashtable, newBody as Hashtable);
		}
		else if (fileBody.GetType() == typeof(Dictionary<string, Hashtable>))
		{
			dicHashtableVersionAppend(fileBody as Dictionary<string, Hashtable>, newBody as Dictionary<string, Hashtable>);
		}
	}
	
	void versionControlUpdate(object newBody)
	{
		if (fileBody.GetType() == typeof(Hashtable))
		{
			hashtableVersionUpdate(fileBody as Hashtable, newBody as Hashtable);
		}
		else if (fileBody.GetType() == typeof(Dictionary<string, Hashtable>))
		{
			dicHashtableVersionUpdata(fileBody as Dictionary<string, Hashtable>, newBody as Dictionary<string, Hashtable>);
		}
	}
	
	void hashtableVersionAppend(Hashtable oldData, Hashtable newData)
	{
		if (oldData == null || newData == null) return;
		
		foreach (string key in newData.Keys)
		{
			if (oldData.ContainsKey(key) == false)
			{
				oldData[key] = newData[key];
			}
		}
	}
	
	public void hashtableVersionUpdate(Hashtable oldData, Hashtable newData)
	{
		List<string> delList = new List<string>();
		if (oldData == null || newData == null)
			return;
		
		foreach (string key in newData.Keys)
		{
			if (oldData.ContainsKey(key) == false)
			{
				oldData[key] = newData[key];
			}
		}
		
		foreach (string key in oldData.Keys)
		{
			if (newData.ContainsKey(key) == false)
			{
				delList.Add(key);
			}
		}
		
		foreach (string key in delList)
		{
			oldData.Remove(key);
		}
		
		delList.Clear();
	}
	
	/// <summary>
	/// Outer keys found only in newData receive newData's inner Hashtable object itself, so that
	/// table is then shared by both bodies.
	/// </summary>
	void dicHashtableVersionAppend(Dictionary<string, Hashtable> oldData, Dictionary<string, Hashtable> newData)
	{
		foreach (string key in newData.Keys)
		{
			if (oldData.ContainsKey(key) == true)
			{
				hashtableVersionAppend(oldData[key], newData[key]);
			}
			else
			{
				oldData[key] = newData[key];
			}
		}
	}
	
	void dicHashtableVersionUpdata(Dictionary<string, Hashtable> oldData, Dictionary<string, Hashtable> newData)
	{
		// The append runs first and adds missing outer and inner keys, leaving only pruning for
		// the loop. Example: old {x:{a,b}, y:{c}} with new {x:{b,d}, z:{e}} becomes {x:{a,b,d},
		// y:{c}, z:{e}} here, then {x:{b,d}, z:{e}} once y and inner a are removed.
		dicHashtableVersionAppend(oldData,newData);

		List<string> delList = new List<string>();
		foreach (string key in oldData.Keys)
		{
			if (newData.ContainsKey(key) == false)
			{
				delList.Add(key);
			}
			else
			{
				// Changes only the inner table's contents, not the dictionary's keys, so the
				// enumeration continues. For keys added by the append, both inner tables are one
				// object and nothing changes.
				hashtableVersionUpdate(oldData[key],newData[key]);
			}
		}
		
		foreach (string key in delList)
		{
			oldData.Remove(key);
		}
	}
}
