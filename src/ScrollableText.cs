/*
 * Shows a growing, colored log in a Text component under a scrollbar. Update re-derives how many
 * characters fit per line from the rect and font size; Append wraps each message to that width,
 * colors every line with a rich-text tag, records the lines in messages and grows the rect to
 * cover all of them, never less than pageCount lines.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;


public class ScrollableText : MonoBehaviour 
{
	public Text textCompoment;
	public int widthCharLimit;
	public Vector2 rectSize;

	public Scrollbar scrollbar;

	/// <summary>
	/// messages holds every displayed line; nowMessage is a scratch list that splitMessage refills
	/// for the current call only.
	/// </summary>
	public List<string> messages = new List<string> ();
	public List<string> nowMessage = new List<string> ();
	
	public int pageCount = 10;
	public int heightLineCountLimit = 2;
	public Vector2 fontSizeScale = Vector2.one;

	public string colorFormat = "<color={0}>{1}</color>";

	void Start () 
	{
		ClearMessage ();
	}
	[ContextMenu("CaculateLimitValues")]
	void CaculateLimitValues ()
	{
		rectSize = textCompoment.rectTransform.rect.size;
		// Treats each character as fontSize times the scale wide: a 400-unit rect with font size
		// 20 and scale 1 fits 20 characters per line.
		widthCharLimit = (int)(rectSize.x / (textCompoment.fontSize * fontSizeScale.x));
		heightLineCountLimit = (int)(rectSize.y / (textCompoment.fontSize * fontSizeScale.y));
	}

	void Update () 
	{
		CaculateLimitValues ();
	}


	public float GetTargetHeight(int count)
	{
		return count * (textCompoment.fontSize * fontSizeScale.y);
	}

	[ContextMenu("ClearMessage")]
	public void ClearMessage ()
	{
		if (scrollbar != null)
		{
			scrollbar.value = 1;
		}
		messages.Clear ();
		nowMessage.Clear ();
		textCompoment.text = string.Empty;
		textCompoment.rectTransform.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical , GetTargetHeight (pageCount));
	}
	
	public void Append (string message)
	{
		Append (message, Color.white);
	}	
	
	public void Append (string messageStr , Color targetColor) 
	{
		splitMessage (messageStr , targetColor);
		messages.AddRange (nowMessage);
		textCompoment.rectTransform.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical , GetTargetHeight (Mathf.Max (pageCount ,messages.Count)));
		textCompoment.text += GetAddShowMessage ();
	}

	public string GetAddShowMessage ()
	{
		// Each batch starts with a newline, so even the first message after ClearMessage has an
		// empty line above it, and an empty message still adds one line break.
		string showMessage = "\n";
		for (int i = 0; i < nowMessage.Count; i ++)
		{
			showMessage += nowMessage[i];
			if (i != nowMessage.Count - 1)
			{
				showMessage += "\n";
			}
		}
		return showMessage;
	}
	
	//******************* Add Color *****************
	public string GetColorHexString(Color32 targetColor)
	{
		// Produces the #RRGGBBAA form; Color.white converts to four 255 bytes and yields
		// #FFFFFFFF.
		return "#"+
				TenToHex (targetColor.r) + 
				TenToHex (targetColor.g) + 
				TenToHex (targetColor.b) + 
				TenToHex (targetColor.a);
	}
	
	public string TenToHex (byte target)
	{
		int i = target;
		string keys = "0123456789ABCDEF";
		// Builds the low digit first and prepends the high one: 200 gives 200 % 16 = 8 and 200 /
		// 16 = 12, so C8.
		string result = string.Empty + keys[i % 16];
		
		i = i / 16;
		result = keys[i % 16] + result;
		return result;
	}
	
	//*******************Color Log Meesage *****************

	private List<string> splitMessage (string sourceStr , Color32 targetColor)
	{
		nowMessage.Clear ();
		if (!string.IsNullOrEmpty (sourceStr))
		{
			string[] splitString = sourceStr.Split ('\n');
			for (int i = 0; i < splitString.Length; i ++) 
			{
				// A line that is blank after trimming adds nothing.
				string remaining = splitString[i].TrimEnd();
				bool isContinue = false;
				// A widthCharLimit of 0 or below (before the first Update, or in a rect narrower than
				// one character) leaves the line unwrapped.
				while(widthCharLimit > 0 && remaining.Length > widthCharLimit)
				{
					// With a limit of 20 a 45-character line becomes chunks of 20, 20 and 5; the
					// two continuation chunks gain a four-space indent not counted against the
					// limit.
					nowMessage.Add (GetStringLine (remaining.Substring (0,widthCharLimit) , isContinue));
					isContinue = true;
					remaining = remaining.Substring (widthCharLimit);
				}
				if (remaining.Length > 0) 
				{
					nowMessage.Add (GetStringLine (remaining , isContinue));
				}
			}
			if (nowMessage.Count > 0)
			{
				string hex = GetColorHexString (targetColor);
				for (int i = 0 ; i < nowMessage.Count ; i ++)
				{
					nowMessage[i] = string.Format (colorFormat , hex , nowMessage[i]);
				}
			}
		}
		return nowMessage;
	}
	
	static private string GetStringLine (string current , bool addTab)
	{
		if (addTab) 
		{
			return "    " + current;
		}
		return current;
	}
}
