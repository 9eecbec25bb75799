// Stand-in for UnityScript's dynamic Array (UnityScript.Lang.Array): the members the game's scripts use.
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
	public class Array : IEnumerable
	{
		List<object> items = new List<object>();

		public int length => items.Count;

		public void Push(object item) => items.Add(item);

		public void Add(object item) => items.Add(item);

		public object Shift()
		{
			object first = items[0];
			items.RemoveAt(0);
			return first;
		}

		public System.Array ToBuiltin(System.Type type)
		{
			System.Array builtin = System.Array.CreateInstance(type, items.Count);
			for (int i = 0; i < items.Count; i++)
				builtin.SetValue(items[i], i);
			return builtin;
		}

		public IEnumerator GetEnumerator() => items.GetEnumerator();

		public static implicit operator Array(System.Array builtin)
		{
			Array array = new Array();
			foreach (object item in builtin)
				array.Add(item);
			return array;
		}
	}
}
