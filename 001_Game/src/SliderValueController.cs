using UnityEngine;
using UnityEngine.UI;

public class SliderValueController : MonoBehaviour
{
    public Slider Slider;
    public Text Text;

    // Update is called once per frame
    void Update()
    {
        // Copies the value every frame. Does nothing while either reference is unset.
        if (Slider != null && Text != null)
            Text.text = Slider.value.ToString();
    }
}
