using UnityEngine;
//broken_dlass размытие стекла
public class broken_dlass : MonoBehaviour
{
    private Renderer rend;
    public int nomer_mat;
    private float scaleX;
    private float hp;
    // Use this for initialization
    void Start()
    {
        rend = GetComponent<Renderer>();
        scaleX = 0.01f;
    }

    // Update is called once per frame
    void Update()
    {
        // The parent DamageManager1 is looked up every frame, and the glass has to be a child of
        // the car.
        hp = GetComponentInParent<DamageManager1>().HP;
        if (hp<950f)
        {
            scaleX = 15f;
        }
        rend.materials[nomer_mat].SetTextureScale("_MainTex", new Vector2(scaleX, scaleX));
    }
}
