// Stands in for Steamworks.NET's Callback<T>: handlers of a callback the stand-in client posts.
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
	public sealed class Callback<T>
	{
		public delegate void DispatchDelegate(T param);

		private static readonly List<Callback<T>> s_registered = new List<Callback<T>>();

		private readonly DispatchDelegate m_func;

		static Callback()
		{
			PlayerLoop.Resetting += s_registered.Clear;
		}

		private Callback(DispatchDelegate func)
		{
			m_func = func;
		}

		public static Callback<T> Create(DispatchDelegate func)
		{
			var callback = new Callback<T>(func);
			s_registered.Add(callback);
			return callback;
		}

		internal static void Dispatch(T param)
		{
			foreach (Callback<T> callback in s_registered.ToArray())
			{
				callback.m_func(param);
			}
		}
	}
}
