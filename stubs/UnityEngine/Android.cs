// Stand-in for the Unity engine (UnityEngine): AndroidJavaObject / AndroidJavaClass, the bridge to Java
// code on an Android device, not the real engine.
// There is no device and no Java VM here, so this answers as an absent device would: every call reaches
// nothing, calls return nothing and values read are the type's default (null for objects). That default is
// the answer only because no device is present.
using System;

namespace UnityEngine
{
	// Code handed to the Java side to run on the device's UI thread (never run here: no device).
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }

		public void Call(string methodName, params object[] args) { }
		public void CallStatic(string methodName, params object[] args) { }
		public T CallStatic<T>(string methodName, params object[] args) => default(T);
		public T GetStatic<T>(string fieldName) => default(T);
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
