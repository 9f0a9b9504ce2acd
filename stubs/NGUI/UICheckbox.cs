// Stand-in for NGUI's UICheckbox: an "OnClick" message toggles it (a checkbox under a radioButtonRoot
// unchecks the others there and stays checked when clicked again); its check sprite shows the state by
// its alpha, and each change is sent as functionName(bool) to the eventReceiver (or its own GameObject).
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
    public UISprite checkSprite;
    public Transform radioButtonRoot;
    public GameObject eventReceiver;
    public string functionName = "OnActivate";

    bool m_bChecked;

    public bool isChecked
    {
        get { return m_bChecked; }
        set { Set(value); }
    }

    void Start()
    {
        UpdateCheckSprite();
    }

    void OnClick()
    {
        if (!enabled || (radioButtonRoot != null && m_bChecked))
        {
            return;
        }
        Set(!m_bChecked);
    }

    void Set(bool state)
    {
        if (state == m_bChecked)
        {
            UpdateCheckSprite();
            return;
        }

        if (state && radioButtonRoot != null)
        {
            UICheckbox[] others = radioButtonRoot.GetComponentsInChildren<UICheckbox>(true);
            for (int i = 0; i < others.Length; i++)
            {
                if (others[i] != this && others[i].radioButtonRoot == radioButtonRoot)
                {
                    others[i].Set(false);
                }
            }
        }

        m_bChecked = state;
        UpdateCheckSprite();

        if (!string.IsNullOrEmpty(functionName))
        {
            GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
            receiver.SendMessage(functionName, m_bChecked, SendMessageOptions.DontRequireReceiver);
        }
    }

    void UpdateCheckSprite()
    {
        if (checkSprite != null)
        {
            checkSprite.alpha = m_bChecked ? 1f : 0f;
        }
    }
}
