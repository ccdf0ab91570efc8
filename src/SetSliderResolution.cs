/*
 * Binds a slider to the list from the second ResolutionSupport set. In Awake it finds the current
 * screen size in that list, adding the size if it is absent. It then sizes the slider to the list
 * and shows the size without applying it. After that, every processed slider value is shown as
 * text and applied as the screen resolution.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetSliderResolution : MonoBehaviour
{
    public Text ResolutionText;

    private ResolutionSet res16x9;
    private SRList resolutionList;

    void Awake()
    {
        EventSystem.Connect(gameObject, MenuEvents.SliderProcessedValue, OnSliderProcessedValue);

        res16x9 = ResolutionSupport.Screens()[1];
        resolutionList = res16x9.GetData();

        int currentIndex = resolutionList.Find(Screen.width, Screen.height);
        if (currentIndex == -1)
        {
            GGUtils.Log("Resolution was not originally found.");
            res16x9.ForceAdd(Screen.width, Screen.height);
            // The list is fetched again after ForceAdd so that Find and Count see the added entry.
            resolutionList = res16x9.GetData();
            currentIndex = resolutionList.Find(Screen.width, Screen.height);

        }

        gameObject.GetComponent<MenuSlider>().SliderMax = resolutionList.Count - 1;
        gameObject.GetComponent<MenuSlider>().Current = currentIndex;
        // Passing false only sets the label here; the slider's first dispatch after Start calls
        // this again with update true, which reapplies the current size.
        SetToIndexDoUpdate(currentIndex, false);
    }

    void SetToIndexDoUpdate(int index, bool update = true)
    {
        // An index past the end leaves both the text and the resolution unchanged.
        if (index >= resolutionList.Count)
            return;

        int width;
        {
            width = (int)resolutionList[index].width;
            int height = (int)resolutionList[index].height;

            ResolutionText.text = string.Empty + width + "x" + height;
            if (update)
                ResolutionSupport.ChangeResolution(width, height);
        }
    }

    void OnSliderProcessedValue(EventData e)
    {
        EventData<int> eSlider = e as EventData<int>;
        SetToIndexDoUpdate(eSlider.Value);
    }
}
