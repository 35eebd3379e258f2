using UnityEngine;
[ExecuteInEditMode]
public class ChangeWidgetsDepth : MonoBehaviour
{

    public bool apply;
    public int modifyDepth;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (apply)
        {
            apply = false;
            UIWidget[] widgets = gameObject.GetComponentsInChildren<UIWidget>();
            for (int i = 0; i < widgets.Length; i++)
            {
                widgets[i].depth += modifyDepth;
            }
        }
    }
}
