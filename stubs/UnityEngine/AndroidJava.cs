// Stand-in for Unity's AndroidJavaObject and AndroidJavaClass: there is no Java device here, so each call is printed and answers default.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		protected readonly string m_className;

		/// <summary>
		/// The arguments are ignored and no Java object is made, so a class name that Unity could
		/// not find throws nothing here.
		/// </summary>
		public AndroidJavaObject(string className, params object[] args)
		{
			m_className = className;
		}

		public T Call<T>(string methodName, params object[] args)
		{
			Print(methodName, args);
			return default(T);
		}

		public void Call(string methodName, params object[] args)
		{
			Print(methodName, args);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			Print(methodName, args);
			return default(T);
		}

		public T GetStatic<T>(string fieldName)
		{
			Print(fieldName, new object[0]);
			return default(T);
		}

		void Print(string member, object[] args)
		{
			Console.WriteLine("[android] " + m_className + "." + member + "(" + string.Join(", ", args ?? new object[0]) + ")");
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
