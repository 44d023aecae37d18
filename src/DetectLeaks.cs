/*
 * Shows an on-screen count of every loaded UnityEngine.Object, grouped by type, and lets the user
 * freeze a snapshot and compare later counts against it. One instance, made through the static
 * helpers, survives scene loads, and Awake builds its text and button UI. The button moves
 * _buttonState through live (0), frozen (1) and compare (2). Update refreshes the counts on a
 * timer only while live. A click into compare runs UpdateData once to show differences from the
 * stored counts, and a further click returns to live.
 */
using System;
using UnityEngine;
using System.Text;
using System.Collections.Generic;

/// <summary>
/// Can be used to detect which assets aren't unloaded correctly
/// </summary>
public class DetectLeaks : MonoBehaviour, IUIHandler
{
	/// <summary>
	/// Substring that a type name must contain to be listed; null or empty lists every type.
	/// </summary>
	public string _filterString = string.Empty;
	/// <summary>
	/// Live mode hides types with fewer objects than this; compare mode ignores it.
	/// </summary>
	public int _minHitsToShow = 2;
	public float _updateFrequency = 1.0f;
	/// <summary>
	/// Countdown in seconds to the next live refresh; starting at 0 makes the first Update refresh
	/// at once.
	/// </summary>
	public float _currentTime = 0;
	public Color _color;

	private UIContainer _container;
	private UITextElement _text;
	private ButtonUIElement _saveButton;
	private int _buttonState;
	/// <summary>
	/// Counts shown by the most recent UpdateData; in compare mode they are the baseline that fresh
	/// counts are subtracted from.
	/// </summary>
	private Dictionary<string, int> _lastKnownData;
	private static DetectLeaks _instance;

	public void Awake() 
	{
		_color = Color.white;
		_currentTime = 0;
		DontDestroyOnLoad(gameObject);
		Init();
	}

	/// <summary>
	/// Adds the component to a new GameObject only when no instance is held; Awake on that
	/// component then builds the UI.
	/// </summary>
	public static void CreateInstance()
	{
		if (_instance == null)
		{
			var newGO = new GameObject("DetectLeaks");
			_instance = newGO.AddComponent<DetectLeaks>();
		}
	}
	
	public static DetectLeaks GetInstance()
	{
		return _instance;
	}
	
	public static bool Exists()
	{
		return _instance != null;
	}
	
	public static void DestroyInstance()
	{
		Destroy(_instance.gameObject);
		_instance = null;
	}

	public void Init()
	{
		_buttonState = 0;
		_lastKnownData = new Dictionary<string, int>();
		_container = UIContainer.CreateContainer();
		_saveButton = ButtonUIElement.CreateButton("buttons/button_red_smaller_up", "buttons/button_red_smaller_down", null);
		_saveButton.SetRelativeScreenPosition(new Vector2(0.85f, 0.95f), 0.0001f);
		_saveButton.SetPixelDimensions(128, 64);
		_saveButton.AddListener(this);
		_text = UITextElement.CreateText(string.Empty, "GRF", 26, 70);
		_text.SetRelativeScreenPosition(new Vector2(0.95f, 0.9f), 0.0001f);
		_text.SetAlignment(TextAnchor.UpperRight, TextAlignment.Right);

		_container.transform.parent = this.transform;
		_text.transform.parent = _container.transform;
		_saveButton.transform.parent = _container.transform;
		
		UpdateButtonText();
		_container.Show();
	}

	private void UpdateButtonText()
	{
		if (_buttonState == 0)
		{
			_saveButton.SetLabel("Freeze", "GRF", 22, _color);
		}
		else if (_buttonState == 1)
		{
			_saveButton.SetLabel("Compare", "GRF", 22, _color);
		}
		else if (_buttonState == 2)
		{
			_saveButton.SetLabel("Continue", "GRF", 22, _color);
		}
	}

	public bool HandleUIEvent(UIEvent e)
	{
		var eventType = e.GetEventType();
		if (eventType == UIEventType.ButtonClicked)
		{
			// Entering 1 only stops Update's refreshes, so the last counts stay as the baseline;
			// entering 2 computes the differences; 3 wraps back to 0 and resumes live refreshing.
			++_buttonState;
			
			if (_buttonState == 1)
			{
			}
			else if (_buttonState == 2)
			{
				UpdateData();
			}
			else if (_buttonState > 2)
			{
				 _buttonState = 0;
			}

			UpdateButtonText();
		}
		
		return true;
	}
	
	public void Update () 
	{
		if (_buttonState == 0)
		{
			// Example: with _updateFrequency 1 at 60 fps, about 60 frames pass between refreshes.
			_currentTime -= Time.deltaTime;
			if (_currentTime <= 0)
			{
				_currentTime = _updateFrequency;
				UpdateData();
			}
		}
	}

	private void UpdateData()
	{
		var currentUnityObjects = FindObjectsOfType(typeof(UnityEngine.Object));
		Dictionary<string, int> dictionary = new Dictionary<string, int>();
	
		foreach (UnityEngine.Object unityObject in currentUnityObjects)
		{
			// Objects are grouped by full type name, so each entry is a count per type, not per
			// asset.
			var typeName = unityObject.GetType().ToString();

			if (dictionary.ContainsKey(typeName))
			{
				dictionary[typeName] += 1;
			}
			else
			{
				dictionary[typeName] = 1;
			}
		}

		// In compare mode each count becomes current minus baseline. Types missing from the
		// baseline keep their full count, and types that have vanished since are not listed.
		// Example: baseline Texture2D 40, now 43, gives +3.
		if (_buttonState == 2)
		{
			Dictionary<string, int> tmp = new Dictionary<string, int>();
			foreach (var resultKey in dictionary.Keys)
			{
				int val = dictionary[resultKey];
				if (_lastKnownData.ContainsKey(resultKey))
				{
					val -= _lastKnownData[resultKey];
				}
				tmp[resultKey] = val;
			}

			dictionary = tmp;
		}

		List<KeyValuePair<string, int>> list = new List<KeyValuePair<string, int>>(dictionary);
		list.Sort(delegate(KeyValuePair<string, int> firstPair, 
		                         KeyValuePair<string, int> nextPair)
		{
			// The arguments are swapped so the list sorts by count, largest first.
			return nextPair.Value.CompareTo(firstPair.Value);
		}
		);

		StringBuilder stringBuilder = new StringBuilder();
		foreach (var pair in list)
		{
			if (_buttonState == 2 || pair.Value >= _minHitsToShow)
			{
				if (_filterString == null || _filterString.Equals(string.Empty) || pair.Key.Contains(_filterString))
				{
					stringBuilder.Append(pair.Key);
					stringBuilder.Append(": ");

					if (_buttonState == 2)
					{
						// Positive differences get an explicit plus; negative values already print
						// a minus, and zero prints bare.
						if (pair.Value > 0)
						{
							stringBuilder.Append("+");
						}
					}

					stringBuilder.Append(pair.Value);
					stringBuilder.Append("\n");
				}
			}
		}
		
		string resultString = stringBuilder.ToString();
		if (resultString == null || resultString == string.Empty)
		{
			resultString = "No data available";
		}
		
		_text.SetText(resultString);
        _text.SetColor(_color);

		// The stored data is whatever was just displayed, so after a compare it holds differences
		// until the next live refresh overwrites it.
		_lastKnownData = dictionary;
	}
}
