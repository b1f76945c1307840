using UnityEngine;

namespace ZenmerexGames.Common
{
	/// <summary>
	/// Scene singleton: GetInstance finds the one T in the scene, or makes it.
	/// </summary>
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {

		private static T instance;

		public static T GetInstance()
		{
			if (instance == null) {
				instance = FindObjectOfType<T> ();
			}
			if (instance == null) {
				instance = new GameObject (typeof(T).ToString ()).AddComponent<T> ();
			}
			return instance;
		}
	}
}
