using UnityEngine;

/// <summary>
/// Size of one cell of the battle field grid.
/// </summary>
public class CGrid : MonoBehaviour
{
    public float _width;
    public float _height;
}
