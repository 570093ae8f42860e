using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Copies the child label's text into this label each frame and shifts it left of its start position
/// by half its width plus 10.
/// </summary>
public class TextFitter : MonoBehaviour
{
    private Text _lab;
    private Text _childLab;
    private Vector3 _startPosition;

    private void Awake()
    {
        _startPosition = transform.localPosition;
        _lab = transform.GetComponent<Text>();
        // GetComponentsInChildren includes this object's own Text at index 0, so the first child
        // label is index 1.
        Text[] texts = transform.GetComponentsInChildren<Text>();
        if (texts.Length > 1)
        {
            _childLab = texts[1];
        }
    }

    private void Update()
    {

        if (_childLab != null)
        {
            _lab.text = _childLab.text;
            // For example, a width of 200 puts the label 110 left of its start position.
            transform.localPosition = _startPosition - new Vector3(_lab.GetComponent<RectTransform>().sizeDelta.x / 2 + 10, 0, 0);
        }

    }

}
