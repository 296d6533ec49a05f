// Stand-in for the EasyEditor inspector attributes that the scripts use and src/EasyEditor does not
// define. Not the real library: the attributes only hold their arguments and change nothing.
using System;

namespace EasyEditor
{
	/// <summary>
	/// Shows a field, or a method as a button, in the inspector, in a named group and order.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = false)]
	public class InspectorAttribute : Attribute
	{
		public string group;
		public int order;
		public bool foldable;
		public string groupDescription;
	}

	/// <summary>
	/// Shows the member only while the field named fieldName holds value.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = false)]
	public class VisibilityAttribute : Attribute
	{
		public string fieldName;
		public object value;

		public VisibilityAttribute(string fieldName, object value)
		{
			this.fieldName = fieldName;
			this.value = value;
		}
	}

	/// <summary>
	/// Closes a row opened by BeginHorizontal.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = false)]
	public class EndHorizontalAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = false)]
	public class CommentAttribute : Attribute
	{
		public string comment;

		public CommentAttribute(string comment)
		{
			this.comment = comment;
		}
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = false)]
	public class EETooltipAttribute : Attribute
	{
		public string tooltip;

		public EETooltipAttribute(string tooltip)
		{
			this.tooltip = tooltip;
		}
	}

	/// <summary>
	/// Previews the image at the asset path a string field holds.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = false)]
	public class ImageAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = false)]
	public class MessageAttribute : Attribute
	{
		public string text;

		public MessageAttribute(string text)
		{
			this.text = text;
		}
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = false)]
	public class ReadOnlyAttribute : Attribute
	{
	}

	/// <summary>
	/// Lets the inspector select an element of an array field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = false)]
	public class SelectableAttribute : Attribute
	{
	}
}
