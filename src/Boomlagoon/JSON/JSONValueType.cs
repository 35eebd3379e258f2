/*
 * Names the six kinds of value a JSON document can hold.
 */
using System;

namespace Boomlagoon.JSON
{
	/// <summary>
	/// Type identifier for the possible JSON value types.
	/// </summary>
	public enum JSONValueType
	{
		String,
		Number,
		Object,
		Array,
		Boolean,
		Null
	}
}
