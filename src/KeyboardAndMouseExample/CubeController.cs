/*
 * Only logs an error once at start; the component has no other behaviour.
 */
using UnityEngine;


namespace KeyboardAndMouseExample
{
	public class CubeController : MonoBehaviour
	{
		void Start()
		{
			Debug.LogError("Custom profiles are now deprecated. This example is left blank to prevent errors when importing new versions of InControl.");
		}
	}
}
