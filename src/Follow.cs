/*
 * Each frame, places this object height units above myParent and gives it a uniform scale; with no
 * parent assigned, it stays where it is.
 */
using UnityEngine;
public class Follow : MonoBehaviour
{
    public float height;
    public float scale;
    [HideInInspector] public Transform myParent;

    private void Update()
    {
        if (myParent != null)
        {
            transform.position = new Vector3(myParent.transform.position.x, myParent.transform.position.y + height, myParent.transform.position.z);
            transform.localScale = new Vector3(scale, scale, scale);
        }
    }
}
