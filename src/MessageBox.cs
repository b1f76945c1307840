using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tip box with a message and one button; the button closes it.
/// </summary>
public class MessageBox : MonoBehaviour {

	public string buttonText;

	public static void ShowTip(string message, string buttonText)
	{
		GameObject box = new GameObject (typeof(MessageBox).ToString ());
		box.AddComponent<Text> ().text = message;
		box.AddComponent<MessageBox> ().buttonText = buttonText;
	}

	public void OnButtonClick()
	{
		Destroy (gameObject);
	}
}
