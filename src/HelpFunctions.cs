using UnityEngine;

public static class HelpFunctions
{
    /// <summary>
    /// Where the main camera's ray through the mouse hits a collider, or Vector3.zero when it hits
    /// nothing.
    /// </summary>
    public static Vector3 GetMouseWorldPosition()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out RaycastHit raycastHit))
        {
            return raycastHit.point;
        }
        return Vector3.zero;
    }
}
