/*
 * Always shows the first level button. Every other button is shown only if the saved level at its
 * requires index is completed, or, for alternate-path buttons, hidden-completed. requires indexes
 * the loaded array directly, so it must lie within the array's bounds.
 */
using UnityEngine;

public class MapButtonShow : MonoBehaviour
{
    [SerializeField]
    private GameObject[] buttons;

    private void Start()
    {
        buttons[0].SetActive(true);
        Level[] levels = SaveLoadSystem.instance.LoadAll();

        for (int i = 1; i < buttons.Length; i++)
        {
            if (buttons[i].GetComponent<SelectButton>().isAltPath)
            {
                buttons[i].SetActive(levels[buttons[i].GetComponent<SelectButton>().requires].hiddenCompleted);
            }
            else
            {
                buttons[i].SetActive(levels[buttons[i].GetComponent<SelectButton>().requires].completed);
            }
        }
    }
}
