/*
 * Gates an action behind a three-digit puzzle: the header text spells out three random digits as
 * words, and the player must key them in. CallChildLock opens the popup and attaches the action to
 * onSuccess, which runs only when the entered digits match. Each right or wrong entry tints the
 * input background, and Update fades it back to the default color.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

public class ChildLockPopup : UIPopup {
	public string rightAnswer = string.Empty;
	public string dictionaryTag = "childlockheader";
	public string firstEntry = "%entry1%", secondEntry = "%entry2%", thirdEntry = "%entry3%";
	/// <summary>
	/// Open gates, newest first.
	/// </summary>
	protected static List<ChildLockPopup> instances = new List<ChildLockPopup>();

	public Text problemText, inputText;
	public Image inputTextBg;
	public Color defaultColor, rightColor, wrongColor;

	private bool toClear = false;

	public UnityEvent onSuccess;

	protected override void Init()
	{
		base.Init();
		inputTextBg.color = defaultColor;
		SetProblem();
	}

	public void KeyPress(int number)
	{
		// A key pressed while the last result is still showing clears the input at once instead of
		// waiting for the scheduled Clear.
		if(toClear)
		{
			CancelInvoke("Clear");
			Clear();
		}

		// Digits are shown two spaces apart, and spaces are stripped before counting or comparing,
		// so "4  0  7" counts as "407".
		string input = inputText.text.Replace(" ", string.Empty);
		if(input.Length == 0)
		{
			inputText.text += number.ToString("0");
		}
		else if(input.Length < rightAnswer.Length)
		{
			inputText.text += "  " + number.ToString("0");
		}
		inputTextBg.color = defaultColor;

		input = inputText.text.Replace(" ", string.Empty);
		// The answer is submitted as soon as enough digits are typed, so there is no separate
		// confirm step.
		if(input.Length >= rightAnswer.Length)
		{
			OnSubmit();
		}
	}

	public void OnSubmit()
	{
		string input = inputText.text.Replace(" ", string.Empty);
		if(input == rightAnswer)
		{
			inputTextBg.color = rightColor;
			Finish();
		} else {
			inputTextBg.color = wrongColor;
		}
		toClear = true;
		// The input is wiped half a second later, whether the answer was right or wrong.
		Invoke("Clear", 0.5f);
	}

	public void Clear()
	{
		inputText.text = string.Empty;
		toClear = false;
	}

	public void Finish()
	{
		onSuccess.Invoke();
		instances.Remove(this);

		End();
	}

	/// <summary>
	/// A gate closed without the right answer leaves the list here.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		instances.Remove(this);
	}

	public static void CallChildLock(UnityAction success)
	{
		ChildLockPopup childlock = ScreenManager.instance.CreatePopup("ChildLockPopup") as ChildLockPopup;
		instances.Insert(0, childlock);
		childlock.onSuccess.AddListener(success);
	}

	void Update ()
	{
		inputTextBg.color = Color.Lerp(inputTextBg.color, defaultColor, Time.deltaTime);
	}

	void SetProblem()
	{
		// Each digit is 0 to 9, so the answer is always three characters long, leading zeros
		// included.
		string[] nums = { Random.Range(0, 10).ToString("0"), Random.Range(0, 10).ToString("0"), Random.Range(0, 10).ToString("0") };
		rightAnswer = string.Join(string.Empty, nums);
		string text = LanguageManager.GetWord(dictionaryTag);
		text = text.Replace(firstEntry, LanguageManager.GetWord(nums[0]));
		text = text.Replace(secondEntry, LanguageManager.GetWord(nums[1]));
		text = text.Replace(thirdEntry, LanguageManager.GetWord(nums[2]));
		problemText.text = text;
		inputText.text = string.Empty;
	}
}
