/*
 * Serializable plain data: an ingredient name, its unit, and an amount that defaults to one.
 */
using UnityEngine;
using EasyEditor;

namespace EasyEditor {
	[System.Serializable]
	public class Ingredient {
		public string name;
		public IngredientUnit unit;
		public int amount = 1;
	}
}
