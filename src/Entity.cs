using UnityEngine;
using Zentabex;

/// <summary>
/// Base of everything placed on the map grid: the cell it stands on and the way it faces.
/// </summary>
public class Entity : MonoBehaviour
{
    public PlayManager pm;
    /// <summary>
    /// Never null, so Init can copy x and y into it.
    /// </summary>
    public MapNode mapNode = new MapNode(0, 0);
    public Direction direction;

    /// <summary>
    /// Display copies in the main menu have no PlayManager and keep pm null.
    /// </summary>
    protected virtual void Awake()
    {
        GameObject playManager = GameObject.FindGameObjectWithTag("PlayManager");
        if (playManager != null)
        {
            pm = playManager.GetComponent<PlayManager>();
        }
    }
}
