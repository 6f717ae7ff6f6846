/*
 * Makes the camera follow one chosen player, 4 units ahead on x, clamped to the Right, left and
 * Bottom limits. It also scrolls the Land texture in step with how far the camera moved.
 */
using UnityEngine;

public class Camera_Script : MonoBehaviour
{
    public Transform []Player;
    public float Right, left, Bottom, Offset;
    public SpriteRenderer Land;
    int index;
    public int ID_Motor;
    // Use this for initialization
    void Start()
    {
        // index ends as ID_Motor when that is a valid Player index; otherwise it stays 0.
        for (int i = 0; i < Player.Length; i++)
        {
            if (i == ID_Motor)
            {
                index = i;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 Pos = transform.position;
        float offset = Pos.x;
        Pos.x = Player[index].position.x+4;
        Pos.y = Player[index].position.y;
        if (Pos.x > Right)
        {
            Pos.x = Right;
        }
        if (Pos.x < left)
        {
            Pos.x = left;
        }
        if (Pos.y < Bottom)
        {
            Pos.y = Bottom;
        }

        transform.position = Pos;
        // This is the camera's actual x movement this frame; moving 2 units at deltaTime 0.02 adds
        // 2 × 0.02 × 0.5 = 0.02 to Offset.
        offset = Pos.x- offset;

        Offset += offset * Time.deltaTime*0.5f;
        Land.material.SetTextureOffset("_MainTex", new Vector2(Offset, 0));


    }
}
