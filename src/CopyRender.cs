/*
 * On every physics step, copies the color of whoCopy's material onto this object's own material.
 */
using UnityEngine;

public class CopyRender : MonoBehaviour
{
    public MeshRenderer whoCopy;
    private MeshRenderer myself;

    public void Start()
    {
        myself = GetComponent<MeshRenderer>();
    }

    void FixedUpdate()
    {
        myself.material.color = whoCopy.material.color;
    }
}
