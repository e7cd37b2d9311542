using System;
using UnityEngine;

// ---------------------------------------------------------------------
//	Class / interface example
// ---------------------------------------------------------------------

/// <summary>
/// This is an example C# class that exposes various member types to UnityScript.
/// </summary>
[NotRenamed]
[NotConverted]
public class ExampleClass
{
	/// <summary>
	/// Each of these methods only writes a log line. The ones with a return type give back a fixed
	/// value.
	/// </summary>
	[NotRenamed]
	public static void aStaticFunction()
	{
		Debug.Log("aStaticFunction - C# Implementation");
	}

	[NotRenamed]
	public static string aFlashGetUrl()
	{
		Debug.Log("aFlashGetUrl - C# Implementation");
		return "C# String";
	}

	[NotRenamed]
	public static void aStaticFunctionWithParams(int a)
	{
		Debug.Log("aStaticFunctionWithParams - C# Implementation");
	}

	[NotRenamed]
	public static int aStaticFunctionWithReturnType()
	{
		Debug.Log("aStaticFunctionWithReturnType - C# Implementation");
		return 1;
	}

	[NotRenamed]
	public void aFunction()
	{
		Debug.Log("aFunction - C# Implementation");
	}
}
