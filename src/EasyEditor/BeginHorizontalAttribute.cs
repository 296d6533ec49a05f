/*
 * Marker attribute with no data, allowed once on a field or a method.
 */
using System;

namespace EasyEditor {
	[System.Serializable , AttributeUsage (AttributeTargets.Method
	                                 | AttributeTargets.Field,AllowMultiple = false)]
	public class BeginHorizontalAttribute : Attribute {
		public BeginHorizontalAttribute() {

		}
	}
}
