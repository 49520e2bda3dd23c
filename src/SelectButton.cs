/*
 * A clickable level marker on the map. On Start it colours its sprite from the saved record for
 * its index: first completed or normal, then replaced by any medal colour. A click passes its
 * title, description, scene name and index to SelectionBehaviour, which opens the side panel.
 */
using UnityEngine;

public class SelectButton : MonoBehaviour
{
    [SerializeField]
    private int index;
    [SerializeField]
    private string level;
    [SerializeField]
    private string title;
    [SerializeField]
    private string description;
    [SerializeField]
    private Color normal;
    [SerializeField]
    private Color completed;
    [SerializeField]
    private Color bronze;
    [SerializeField]
    private Color silver;
    [SerializeField]
    private Color gold;
    /// <summary>
    /// MapButtonShow reads requires and isAltPath to decide whether this button is visible.
    /// </summary>
    public int requires = 0;
    public bool isAltPath = false;

    private void Start()
    {
        Level levelSaved = SaveLoadSystem.instance.Load(index);
        // With no saved record, the sprite keeps its own colour.
        if (levelSaved != null)
        {
            GetComponent<SpriteRenderer>().color = levelSaved.completed ? completed : normal;
            // A medal colour replaces the completed colour; None keeps it.
            switch (levelSaved.medal)
            {
                case Medals.None:
                    {
                        break;
                    }
                case Medals.Bronze:
                    {
                        GetComponent<SpriteRenderer>().color = bronze;
                        break;
                    }
                case Medals.Silver:
                    {
                        GetComponent<SpriteRenderer>().color = silver;
                        break;
                    }
                case Medals.Gold:
                    {
                        GetComponent<SpriteRenderer>().color = gold;
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Unity calls OnMouseDown only when this object has a collider.
    /// </summary>
    private void OnMouseDown()
    {
        SelectionBehaviour.instance.SetData(title, description, level, index);
    }
}
