/*
 * A player cube driven by an assigned PlayerActions set instead of a raw device. Unassigned, it
 * shows faint white; assigned, it rotates by the Rotate action and takes its colour from the named
 * actions.
 */
using UnityEngine;


namespace MultiplayerWithBindingsExample
{
	public class Player : MonoBehaviour
	{
		public PlayerActions Actions { get; set; }


		/// <summary>
		/// Tears down the action set along with its player. The null check skips players that never
		/// received one.
		/// </summary>
		void OnDisable()
		{
			if (Actions != null)
			{
				Actions.Destroy();
			}
		}


		private Renderer cachedRenderer;


		void Start()
		{
			cachedRenderer = GetComponent<Renderer>();
		}


		void Update()
		{
			if (Actions == null)
			{
				cachedRenderer.material.color = new Color( 1.0f, 1.0f, 1.0f, 0.2f );
			}
			else
			{
				cachedRenderer.material.color = GetColorFromInput();
				transform.Rotate( Vector3.down, 500.0f * Time.deltaTime * Actions.Rotate.X, Space.World );
				transform.Rotate( Vector3.right, 500.0f * Time.deltaTime * Actions.Rotate.Y, Space.World );
			}
		}


		/// <summary>
		/// The first held action wins, in the order green, red, blue, yellow.
		/// </summary>
		Color GetColorFromInput()
		{
			if (Actions.Green)
			{
				return Color.green;
			}
			if (Actions.Red)
			{
				return Color.red;
			}
			if (Actions.Blue)
			{
				return Color.blue;
			}
			if (Actions.Yellow)
			{
				return Color.yellow;
			}
			return Color.white;
		}
	}
}
