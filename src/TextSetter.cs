using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>
/// A component meant to fix the issue of the UI button's OnClick() event not letting you select
/// what parameter type you're passing to the function, even though this does exist in practice.
/// Instead, this class has overloads for all the standard types (int, string, bool, float...etc)
/// in order to let us reliably call SetText(string), without the inspector changing the type of
/// parameter we're passing, even with the overloads being present.
/// </summary>
[RequireComponent(typeof(Text))]
public class TextSetter : MonoBehaviour
{
	private Text text;
	public Text Text
	{
		get
		{
			if(text == null)
			{
				text = GetComponent<Text>();
			}
			return text;
		}
	}

	public void SetText(int value)
	{
		Text.text = value.ToString();
	}

	public void SetText(string value)
	{
		Text.text = value;
	}

	public void SetText(float value)
	{
		Text.text = value.ToString();
	}

	public void SetText(object value)
	{
		Text.text = value.ToString();
	}

	public void SetText(bool value)
	{
		Text.text = value.ToString();
	}

	public void SetText(Enum value)
	{
		Text.text = value.ToString();
	}
}
