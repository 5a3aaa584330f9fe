/*
 * Sets GameObject layers from a small enum where each value maps to Unity layer value + 8, so GUI
 * is 8 and Background is 11. The recursive form walks the whole transform hierarchy. With
 * changeHidden false, objects already on the Hidden layer, 10, keep it, but their children are
 * still visited.
 */
using UnityEngine;

class Utilities : MonoBehaviour 
{
	public enum Layers
	{
		GUI = 0,
		GUIClickThrough,
		Hidden,
		Background,
	}

	public static void SetLayerRecursively(GameObject obj, Layers newLayer)
	{
		// Only this overload checks for null; the three-argument one uses obj directly, so callers
		// must pass a non-null object.
		if (null == obj)
		{
			return;
		}
		
		SetLayerRecursively(obj, newLayer, true);
	}
	
	public static void SetLayerRecursively(GameObject obj, Layers newLayer, bool changeHidden)
	{	
		if (!changeHidden)
		{
			// Hidden + 8 is layer 10.
			if (obj.layer != (int)Layers.Hidden + 8)
				obj.layer = (int)newLayer + 8;
		}
		else
			obj.layer = (int)newLayer + 8;

		foreach(Transform child in obj.transform)
		{
			SetLayerRecursively(child.gameObject, newLayer, changeHidden);
		}
	}
	
	public static void SetLayer(GameObject obj, Layers newLayer)
	{
		// Changes only this object; children keep their layers.
		obj.layer = (int)newLayer + 8;
	}
}

/// <summary>
/// Lets a GameObject call Utilities' layer setters as its own methods.
/// </summary>
internal static class UtilitiesExtensions
{
	public static void SetLayerRecursively(this GameObject obj, Utilities.Layers newLayer)
	{
		Utilities.SetLayerRecursively(obj, newLayer);
	}
	
	public static void SetLayerRecursively(this GameObject obj, Utilities.Layers newLayer, bool changeHidden)
	{
		Utilities.SetLayerRecursively(obj, newLayer, changeHidden);
	}
}
