/*
 * Each frame, aims this object at trgt and stretches root along z to match the distance from root
 * to trgt, minus 120.
 */
using UnityEngine;

public class trgt_LookAt : MonoBehaviour
{
    ///объект для вращения
    public Transform trgt;
    ///корневой объект
    public Transform root;
    public Vector3 trgt_Pos;
    private Vector3 Pos1 = new Vector3();
    private Vector3 Pos2 = new Vector3();
    /// <summary>
    ///  /расчитанная длинна
    /// </summary>
    public float Distance;
    public int scaleMod;

    public void OnEnable()
    {
        Distance = default(float);
        transform.localScale = Vector3.zero;
    }

    public void Update()
    {
        int difx = 60;

        Vector3 savedtrgtpos = trgt.position;

        // trgt is moved to this object's depth for the measurement and the aim, and is put back at
        // the end of the frame.
        trgt.position = new Vector3(trgt.position.x, trgt.position.y, transform.position.z);

        //расчитываем длинну
        Distance = Vector3.Distance(root.position, trgt.position) - difx * 2;

        Vector3 pos = root.position;

       bool parallel = pos.x == trgt.position.x;

        if (parallel)
        {
            trgt.transform.position += new Vector3(1, 0, 0);
        }

        //вращаем объект
        transform.LookAt(trgt);

        if (parallel)
        {
            trgt.transform.position += new Vector3(-1, 0, 0);
        }

        // A distance of 500 gives 380, which with a scaleMod of 100 makes a z scale of 3.8;
        // distances under 120 clamp to 0. scaleMod must be nonzero.
        float corrLocal = Distance / scaleMod;
        if (Distance < 0f)
        {
            corrLocal = 0;
        }
        root.transform.localScale = new Vector3(1, 1, corrLocal);
        trgt.position = savedtrgtpos;

    }

}
