/*
 * A shake-toggled debug panel of buttons, sliders and input fields, grouped by name. Callers
 * register elements with AddButton, AddSlider or AddInputText, which store them by name under a
 * group and mark the panel dirty. Update decides each frame whether the panel is shown, and ShowUI
 * rebuilds every group's GameObjects only when dirty. HideGroup and ShowGroup move elements
 * between the visible and hidden dictionaries, and RemoveGroup drops them, each followed by a
 * rebuild. Elements are keyed by name alone, so one name refers to one element across all groups.
 */
using System;
using System.Collections.Generic;
using Garvotor.Utils;

using UnityEngine;
using UnityEngine.UI;
using Game.Settings;

public class CheatUI : MonoBehaviourSingleton<CheatUI> {

    /// <summary>
    /// Number of elements per column before GetPosition starts a new column to the right.
    /// </summary>
    private const int MAX_ROWS = 16;


    /// <summary>
    /// Maps each group name to the ordered element names drawn in it. Names stay listed while
    /// hidden, and ShowUI skips any name that none of the visible dictionaries holds.
    /// </summary>
    private Dictionary<string, List<string>> groups;
    private Dictionary<string, Action> buttons;
    private Dictionary<string, SliderData> sliders;
    private Dictionary<string, InputField> inputTexts;

    /// <summary>
    /// Holds elements taken out of view by HideGroup, so that ShowGroup can restore them unchanged.
    /// </summary>
    private Dictionary<string, Action> hidden_buttons;
    private Dictionary<string, SliderData> hidden_sliders;
    private Dictionary<string, InputField> hidden_inputTexts;

    private Dictionary<string, string> texts;

    private GUIStyle GUIStyle;

    public Transform uiGameObjectsParent;
    private Dictionary<string, GameObject> groupsParents;
    public GameObject uiButton;
    public GameObject uiInputField;
    public GameObject textField;
    public GameObject uiSlider;

	public bool enableFromInspector = false;

    /// <summary>
    /// This field is static, so the enabled state is shared by every CheatUI instance.
    /// </summary>
    static bool isEnabled = false;
    private bool dirty = false;

    public int elementsHeightSpace = 120;
    public int elementsWidthSpace = 100;
    public int groupWidthSpace = 100;

    /// <summary>
    /// Holds the Time.fixedTime of the last Enabled change. Update ignores shaking for 2 seconds
    /// after it, so one shake cannot toggle the panel twice.
    /// </summary>
    private float lastChangeTime;
    /// <summary>
    /// Seconds of qualifying frames accumulated toward the next toggle. It is not reset when
    /// shaking stops, so short shakes add up.
    /// </summary>
    private float elapsedTime;

    public void SetDirty()
    {
        dirty = true;
    }

	/// <summary>
	/// All dictionaries are created here, so AddButton, AddSlider, AddInputText and RemoveGroup
	/// throw if called before Start. IsGroupActive is the only method that checks for that.
	/// </summary>
	void Start() {
		groups = new Dictionary<string, List<string>>();
        buttons = new Dictionary<string, Action>();
        sliders = new Dictionary<string, SliderData>();
        inputTexts = new Dictionary<string, InputField>();
		hidden_buttons = new Dictionary<string, Action>();
		hidden_sliders = new Dictionary<string, SliderData>();
		hidden_inputTexts = new Dictionary<string, InputField>();
		groupsParents = new Dictionary<string, GameObject>();
        uiGameObjectsParent.gameObject.SetActive(false);
    }
	
	public bool Enabled { get { return isEnabled; } 
        // Setting this also copies the value into enableFromInspector. After a shake turns the
        // panel on, the enabled branch of Update therefore counts only shaking frames, unless the
        // inspector box is cleared.
        set { lastChangeTime = Time.fixedTime;
            enableFromInspector = value;
            isEnabled = value; } }

	void Update() {
        if (LocalProperties.Initialized)
        {
            string allowCheats = LocalProperties.GetString("allowCheats");
            bool isAllowedCheats = allowCheats == "true";
            // When cheats are neither allowed by the local property nor running in a debug build,
            // the panel deactivates its own GameObject, which also stops further Update calls.
            if (isAllowedCheats || Debug.isDebugBuild)
            {
                //El input.accelerator en el player es muy sensible y cualquier movimiento que haga el mismo puede llegar a disparar el evento.
                //usando el enableFromInspector podemos saltear eso pq de ahi solo llegara true para los casos en que el dispositivo se esta agitando.
                if (Time.fixedTime - lastChangeTime > 2f)
                {
                    if (isEnabled == false)
                    {
                        if (enableFromInspector || (Input.acceleration.magnitude > 2))
                        {
                            elapsedTime += Time.deltaTime;
                        }

                        // With a 0.02 s frame time, the eighth counted frame brings elapsedTime to
                        // 0.16, past 0.15, and the panel turns on.
                        if (elapsedTime > 0.15f)
                        {
                            Enabled = true;
                            elapsedTime = 0;
                        }
                    }
                    else
                    {
                        // Every frame counts once the inspector box is cleared; otherwise only
                        // shaking frames count. A little over 0.1 s of counted frames turns the
                        // panel off.
                        if (enableFromInspector == false || (Input.acceleration.magnitude > 2))
                        {
                            elapsedTime += Time.deltaTime;
                        }

                        if (elapsedTime > 0.1f)
                        {
                            Enabled = false;
                            elapsedTime = 0;
                        }
                    }
                }

                // Runs every frame, even during the cooldown, so a dirty panel is rebuilt as soon
                // as it is visible.
                CheckIsCheatEnabled();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }

    private void CheckIsCheatEnabled()
    {
        if (isEnabled)
        {
            uiGameObjectsParent.gameObject.SetActive(true);
            ShowUI();
        }
        else
        {
            uiGameObjectsParent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Rebuilds from scratch. Each group's old parent is destroyed and, if the group still lists
    /// names, a new parent is filled with its visible elements.
    /// </summary>
    private void ShowUI()
    {
        if (!dirty)
            return;

        // idx runs across all groups, so later groups continue the grid where earlier ones stopped
        // instead of overlapping them.
        int idx = 0;
        foreach(KeyValuePair<string, List<string>> kvp in groups)
        {
            if (groupsParents.ContainsKey(kvp.Key))
                Destroy(groupsParents[kvp.Key]);

            if (kvp.Value.Count > 0)
            {
                CreateGroupParent(kvp.Key);

                for (int j = 0; j < kvp.Value.Count; ++j)
                {
                    string name = kvp.Value[j];
                    // A name present in several dictionaries is drawn as a button first, then as a
                    // slider, then as an input field.
                    if (buttons.ContainsKey(name))
                    {
                        CreateButton(groupsParents[kvp.Key], name, buttons[name], idx);
                    }
                    else if (sliders.ContainsKey(name))
                    {
                        CreateSlider(groupsParents[kvp.Key], name, sliders[name], idx);
                    }
                    else if (inputTexts.ContainsKey(name))
                    {
                        CreateInputText(groupsParents[kvp.Key], name, idx);
                    }
                    else
                        idx--;

                    ++idx;
                }
            }
        }
        dirty = false;
    }

    void CreateGroupParent(string name)
    {
        // Parented with worldPositionStays false, so every group parent sits at the same local
        // origin and positions come only from GetPosition.
        groupsParents[name] = new GameObject();
        groupsParents[name].AddComponent<RectTransform>();
        groupsParents[name].transform.SetParent(uiGameObjectsParent, false);
        groupsParents[name].name = "CheatGroup " + name;
    }

    void CreateButton(GameObject parent, string name, Action onPress, int idx)
    {
        GameObject newButton = Instantiate(uiButton, Vector3.zero, Quaternion.identity);
        newButton.transform.SetParent(parent.transform, false);
        // The label is CheatTool's text for this name when that text is non-empty, otherwise the
        // name itself.
        newButton.name = !string.IsNullOrEmpty(CheatTool.Instance.GetText(name)) ? CheatTool.Instance.GetText(name) : name;
        newButton.GetComponent<RectTransform>().anchoredPosition = GetPosition(idx);
        // After the action runs, the panel is marked dirty, so the next visible frame rebuilds
        // every element and reflects what the action changed.
        newButton.GetComponent<Button>().onClick.AddListener(() => { onPress(); SetDirty(); });
        newButton.GetComponentInChildren<Text>().text = newButton.name;
    }

    private Vector3 GetPosition(int idx)
    {
        // Fills columns top to bottom. With MAX_ROWS 16 and the default spacings, idx 17 gives
        // column 1 and row 1, so the position is (100, -120, 0).
        var x = idx / MAX_ROWS;
        var y = idx - (x * MAX_ROWS);
        return new Vector3(x * elementsWidthSpace , -elementsHeightSpace * (y), 0);
    }

    public void AddButton(string name, Action onPress, string group) {
        // Buttons are keyed by name only, and the name is appended to the group list even if it is
        // already there. Adding the same name twice therefore draws it twice, and both copies call
        // the latest action.
        buttons[name] = onPress;
		if(!groups.ContainsKey(group)) {
			groups.Add(group, new List<string>());
		}
		groups[group].Add(name);
        SetDirty();
    }

    public void RemoveButton(string name, string group)
    {
        buttons.Remove(name);
        // Throws KeyNotFoundException for an unknown group. It leaves dirty unset, so the drawn
        // button stays until something else triggers a rebuild.
        groups[group].Remove(name);
    }

    void CreateSlider(GameObject parent, string name, SliderData sliderData, int idx)
    {
        // The label and the slider share the same grid position. The label text joins the name,
        // min and max, so "Speed" with 0 and 10 reads "Speed0 to 10".
        GameObject sliderGoText = Instantiate(textField, Vector3.zero, Quaternion.identity);
        sliderGoText.transform.SetParent(parent.transform, false);
        sliderGoText.name = name;
        sliderGoText.GetComponentInChildren<Text>().text = name + sliderData.Min + " to " + sliderData.Max;
        sliderGoText.GetComponent<RectTransform>().anchoredPosition = GetPosition(idx);

        GameObject sliderGo = Instantiate(uiSlider, Vector3.zero, Quaternion.identity);
        sliderGo.transform.SetParent(parent.transform, false);
        sliderGo.name = name;
        sliderGo.GetComponent<RectTransform>().anchoredPosition = GetPosition(idx);

        // sliderData is the same object stored under this name, so keeping the built Slider here
        // lets GetSliderValue read its live value.
        sliders[name].mySlider = sliderGo.GetComponent<Slider>();
        sliders[name].mySlider.maxValue = sliderData.Max;
        sliders[name].mySlider.minValue = sliderData.Min;
        sliders[name].mySlider.value = sliderData.CurrentValue;
    }

    public float GetSliderValue(string name)
    {
        // Returns 0 for an unknown or hidden name, and also before the first rebuild has created
        // the Slider.
        if (sliders.ContainsKey(name) == false)
            return 0f;

        if (sliders[name].mySlider == null)
        {
            return 0f;
        }

        return sliders[name].mySlider.value;
    }

    public void AddSlider(string name, float value, string group, float min, float max)
    {
        // The value only seeds the slider; later reads go through the built Slider, not through
        // CurrentValue.
        sliders[name] = new SliderData(min, max, value);
        if (!groups.ContainsKey(group))
        {
            groups.Add(group, new List<string>());
        }
        groups[group].Add(name);
        SetDirty();
    }


    
    void CreateInputText(GameObject parent, string name, int idx)
    {
        GameObject newInputObject = Instantiate(uiInputField, Vector3.zero, Quaternion.identity);
        newInputObject.transform.SetParent(parent.transform, false);
        newInputObject.name = name + "InputField";
        newInputObject.GetComponent<RectTransform>().anchoredPosition = GetPosition(idx);
        
        InputField newInput = newInputObject.GetComponent<InputField>();
        // Replaces the registered InputField with the newly built one and refills it from
        // CheatTool's stored text. Text typed into the field but not stored there is lost on each
        // rebuild.
        inputTexts[name] = newInput;
        inputTexts[name].text = CheatTool.Instance.GetText(name);
        
    }

    public string GetInputTextValue(string name)
    {
        // Returns an empty string for unknown or hidden names.
        if (!inputTexts.ContainsKey(name))
            return string.Empty;

        return inputTexts[name].text;
    }

    public void AddInputText(string name, InputField value, string group, string defaultText = "")
    {
        // The given field is used only until the first rebuild replaces it. defaultText goes to
        // CheatTool, and CreateInputText reads it from there to fill the built field.
        inputTexts[name] = value;
        CheatTool.Instance.SetText(name, defaultText);
        if (!groups.ContainsKey(group))
        {
            groups.Add(group, new List<string>());
        }
        groups[group].Add(name);
        SetDirty();
    }

    public bool IsGroupActive(string group)
    {
        if (groups == null)
            return false;
        // A hidden group still counts as active because its names stay listed. Only RemoveGroup,
        // or removing every name, makes it inactive.
        return (groups.ContainsKey(group) && groups[group].Count > 0);
    }

    /** Removes all elements from a certain group. */
    public void RemoveGroup(string group)
    {
        if (!groups.ContainsKey(group))
        {
            return;
        }

        //Removes all elements from scene
        foreach (var name in groups[group])
        {
            // Only visible elements are dropped; entries currently hidden remain in the hidden
            // dictionaries.
            if (buttons.ContainsKey(name))
            {
                buttons.Remove (name);
            }

            if (sliders.ContainsKey(name))
            {
                sliders.Remove(name);
            }

            if (inputTexts.ContainsKey(name))
            {
                inputTexts.Remove(name);
            }
        }

        //Removes reference to these elements
        groups [group].Clear ();
        // The group key is kept with an empty list, so the next rebuild destroys its parent and
        // does not recreate it.
        dirty = true;
    }

    /** Hides all elements from a certain group. */
    public void HideGroup(string group)
    {
		if(!groups.ContainsKey(group)) {
			return;
		}

		//Hides all elements from scene
		foreach(var name in groups[group]) {
			if(buttons.ContainsKey(name)) {
				// Dictionary.Add throws if the name is already in the hidden set, for example a
				// name that was hidden, added again and hidden again.
				hidden_buttons.Add(name, buttons[name]);
				buttons.Remove (name);
			}
			
			if(sliders.ContainsKey(name)) {
				hidden_sliders.Add(name, sliders[name]);
				sliders.Remove(name);
			}
			
			if(inputTexts.ContainsKey(name)) {
				hidden_inputTexts.Add(name, inputTexts[name]);
				inputTexts.Remove(name);
			}
		}
	   dirty = true;
	}
    
    /** Shows all elements from a certain group. */
	public void ShowGroup(string group) {
		if(!groups.ContainsKey(group)) {
			return ;
		}

		//Shows all hidden elements
		foreach(var name in groups[group]) {
			
			if(hidden_buttons.ContainsKey(name)) {
                // Add throws if the same name was registered again while hidden, since the name is
                // then already visible.
                buttons.Add(name, hidden_buttons[name]);
				hidden_buttons.Remove (name);
			}
			
			if(hidden_sliders.ContainsKey(name)) {
                sliders.Add(name, hidden_sliders[name]);
				hidden_sliders.Remove(name);
			}
			
			if(hidden_inputTexts.ContainsKey(name)) {
                inputTexts.Add(name, hidden_inputTexts[name]);
				hidden_inputTexts.Remove(name);
			}
		}

		dirty = true;
	}
}

public class SliderData
{
    /// <summary>
    /// Set by CreateSlider on each rebuild. It is null until then, which GetSliderValue treats as
    /// 0.
    /// </summary>
    public Slider mySlider;
    
    public float Min;
	public float Max = 100f;
   
    public float CurrentValue = 50f;

    /// <summary>
    /// This is the only constructor, so the initial field values above are always overwritten.
    /// </summary>
    public SliderData(float min, float max, float currentValue)
    {
        Min = min;
        Max = max;
        CurrentValue = currentValue;
    }
}
