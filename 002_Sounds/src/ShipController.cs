using UnityEngine;

/// <summary>
/// A ship in battle, steered by the HUD: move.y steps the gear, move.x turns the heading, the
/// triggers fire the guns and the torpedo.
/// </summary>
public class ShipController : MonoBehaviour
{
    public int id;
    public float hp = 100;
    public float max_hp = 100;
    public Paokong paokong = new Paokong();
    public Vector2 move;
    public float huandang_time;
    public float dang = 1;
    public bool detected = true;
    public float speed;
    public int kills;
    public int damage;
    public float turn_speed = 30;
    public float reload_time = 3;

    void Update()
    {
        if (hp <= 0)
        {
            return;
        }
        huandang_time += Time.deltaTime;
        // One gear step per request, within gears 0 to 3; gear 3 is full speed.
        if (move.y != 0)
        {
            dang = Mathf.Clamp(dang + (move.y > 0 ? 1 : -1), 0, 3);
            move.y = 0;
            huandang_time = 0;
        }
        speed = dang * 2 / 3f;
        transform.eulerAngles += new Vector3(0, move.x * turn_speed * Time.deltaTime, 0);

        paokong.reload = Mathf.Clamp(paokong.reload + Time.deltaTime / reload_time, 0, 1);
        // A press fires only when the guns are loaded; the reload then starts again from 0.
        if (paokong.fire_down)
        {
            paokong.fire_down = false;
            if (paokong.reload >= 1)
            {
                paokong.reload = 0;
                AudioManager.Instance.Fire();
            }
        }
        if (paokong.yulei)
        {
            paokong.yulei = false;
            AudioManager.Instance.Yulei();
        }
    }
}
