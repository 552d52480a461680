/*
 * Animates target and the jixieshou transform with random idle motion. With move set, it
 * alternates a resting phase, in which jixieshou turns about y, and a sliding phase, in which
 * target moves along speed between left and right; each new phase lasts a random 1 to 5 seconds.
 * With only xuanzhuan set, jixieshou alternates turning and pausing in the same way.
 */
using UnityEngine;

public class CamerSimulate : MonoBehaviour {
    public Transform left;
    public Transform right;
    public Transform target;
    public Transform jixieshou;
    public Vector3 speed;
    
    public float time;
    public float xuanzhuan_time;

    bool stop,stop_xuanzhuan;
    public bool move;
    public bool xuanzhuan;

    GameController game;
   
    float xuanzhuan_speed;
	// Use this for initialization
	void Start () {
        if (target == null)
        {
            target = transform;
        }
        if (move)
        {
            // Places target at a random z kept 2 units inside both ends.
            target.position = new Vector3(target.position.x,target.position.y,Random.Range(left.position.z+2,right.position.z-2));
        }
        stop = true;
        game = GameController.instance;
    }

    void randomTime()
    {
        time = Random.Range(1f, 5f);
    }
    void randomXuanzhuanTime()
    {
        xuanzhuan_time = Random.Range(1f, 5f);
    }
	// Update is called once per frame
	void Update () {
        if (move)
        {
            if (stop)
            {
                time -= Time.deltaTime;

                // xuanzhuan_speed starts at zero, so the first resting phase does not turn; later
                // ones use the speed picked when the previous slide ended.
                jixieshou.eulerAngles += new Vector3(0, xuanzhuan_speed, 0) * Time.deltaTime;
                if (time <= 0)
                {
                    stop = !stop;
                    randomTime();

                    speed.z = Random.Range(0.7f, 1.5f);
                    // The integer Random.Range excludes 100, so 50 of the 100 values are even and
                    // the direction flips half the time.
                    if (Random.Range(0, 100) % 2 == 0)
                    {
                        speed.z *= -1;
                    }
                }
            }
            else
            {
                if (speed.z > 0)
                {
                    target.position += speed * Time.deltaTime;
                    // Within 2 units of an end, target is pinned there and time is zeroed so the
                    // slide ends on this frame.
                    if (Vector3.Distance(target.position, right.position) < 2)
                    {
                        target.position = right.position - new Vector3(0, 0, 2);
                        time = 0;
                    }
                }
                else
                {

                    target.position += speed * Time.deltaTime;
                    if (Vector3.Distance(target.position, left.position) < 2)
                    {
                        target.position = left.position + new Vector3(0, 0, 2);
                        time = 0;
                    }
                }
                time -= Time.deltaTime;

                if (time <= 0)
                {
                    stop = !stop;
                    randomTime();

                    // Turning speed is 10 to 40 degrees per second in either direction.
                    xuanzhuan_speed = Random.Range(10f, 40f);
                    if (Random.Range(0,100)%2==0)
                    {
                        xuanzhuan_speed *= -1;
                    }
                }
            }
        }else
        if (xuanzhuan)
        {
            // stop_xuanzhuan starts false, so this mode opens with a turning phase at speed zero
            // for the inspector's xuanzhuan_time; a real speed is chosen only when a pause ends.
            if (stop_xuanzhuan)
            {
                xuanzhuan_time -=Time.deltaTime;
                if (xuanzhuan_time <= 0)
                {
                    stop_xuanzhuan = !stop_xuanzhuan;
                    randomXuanzhuanTime();

                    xuanzhuan_speed = Random.Range(10f, 40f);
                    if (Random.Range(0, 100) % 2 == 0)
                    {
                        xuanzhuan_speed *= -1;
                    }
                }
            }
            else
            {
                jixieshou.eulerAngles += new Vector3(0, xuanzhuan_speed, 0) * Time.deltaTime;
                xuanzhuan_time -= Time.deltaTime;
                if (xuanzhuan_time <= 0)
                {
                    stop_xuanzhuan = !stop_xuanzhuan;
                    randomXuanzhuanTime();
                }
            }
        }
    }
}
