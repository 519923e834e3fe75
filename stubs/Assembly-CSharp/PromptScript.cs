// Stand-in for the game's interaction prompt: its button objects, which ones are hidden, and
// hiding them all.
using UnityEngine;

public class PromptScript : MonoBehaviour
{
    public GameObject[] Buttons = new GameObject[4];
    public bool[] HideButton = new bool[4];

    void Update()
    {
        for (int i = 0; i < Buttons.Length; i++)
            if (Buttons[i] != null && i < HideButton.Length && HideButton[i]) Buttons[i].SetActive(false);
    }

    public void Hide()
    {
        for (int i = 0; i < Buttons.Length; i++)
            if (Buttons[i] != null) Buttons[i].SetActive(false);
    }
}
