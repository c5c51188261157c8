using System.Collections.Generic;
using UnityEngine;

public class UI_Inventory : MonoBehaviour
{
    public int inventorySize = 2;

    /// <summary>
    /// The slots' items, given by the scene.
    /// </summary>
    [SerializeField] private List<Entity.Item> _slotList = new List<Entity.Item>();

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public Entity.Item GetSlotByIndex(int index)
    {
        // Throws ArgumentOutOfRangeException for an index outside the list.
        return _slotList[index];
    }
}
