/*
 * Keeps a list of values in the base CollectionBase list and reports String as their type through
 * ValueType. The array constructors pass their input to AddValues, which appends each element in
 * order. GetValues copies the stored items into a new array in that same order.
 */
using System;
using System.Collections;
using EvteTo.CustomControls.GridViewEx.Data;

namespace autodeploy.Controls.GridView
{
	/// <summary>
	/// List of predefined string values offered by a grid column.
	/// </summary>
	public class ExGridIPredefinedValuesList : CollectionBase, IPredefinedValuesList
	{
		public ExGridIPredefinedValuesList()
		{

		}

		public ExGridIPredefinedValuesList(object[] value)
		{
			// A null array throws when AddValues enumerates it.
			AddValues(value);
		}

		public ExGridIPredefinedValuesList(string[] value)
		{
			AddValues(value);
		}
		
		public Type ValueType
		{
			get
			{
				return typeof(String);
			}
		}

		public void AddValue(object value)
		{
			List.Add(value);
		}

		public void AddValue(string value)
		{
			List.Add(value);
		}

		public void AddValues(object[] value)
		{
			foreach (object objValue in value)
			{
				List.Add(objValue);
			}
		}

		public void AddValues(string[] value)
		{
			foreach (string strValue in value)
			{
				List.Add(strValue);
			}
		}
	
		public object[] GetValues()
		{
			// The array is sized from the current count, so an empty list gives an empty array,
			// not null.
			object[] list = new object[List.Count];
			int index = 0;
			foreach (object value in List)
			{
				list[index] = value;
				index++;
			}
			return list;
		}
	}
}
