/*
 * Swaps the Image sprite between toggleOn and toggleOff to match the Toggle's state. This happens
 * on every value change and once in Awake for the initial state.
 */
using UnityEngine;
using UnityEngine.UI;
 
[RequireComponent(typeof(Toggle))]
[RequireComponent(typeof(Image))]

public class ToggleHandler : MonoBehaviour {
 
    public Sprite toggleOn;  
    public Sprite toggleOff;
 
    private Toggle _toggle;
    private Image _image;
 
 
    private void Awake(){
        _toggle = GetComponent<Toggle>();
        _image = GetComponent<Image>();
        _toggle.onValueChanged.AddListener(SetSprites); 
 
        SetSprites(_toggle.isOn);
    }
 
    public void SetSprites(bool value){
        // This reads _toggle.isOn rather than the argument; the two agree when called from
        // onValueChanged.
        if (_toggle.isOn)
            _image.sprite = toggleOn;
        else
            _image.sprite = toggleOff;
    }
}
