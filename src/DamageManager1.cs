/*
 * Tracks a car's health and controls slow motion. Collisions with a relative speed above 10 spawn
 * an impact effect. Hits on "Terrain" also cut HP, add to the "add_money" PlayerPrefs tally and
 * may knock off a random wheel. Each frame, Update applies nitro thrust, sets Time.timeScale from
 * the Q key, shows smoke below 200 HP and runs the death timer. Sensors is called last, so its
 * raycast and "SLOW" mode rules overwrite the time scale Update chose for that frame. broken_dlass
 * reads HP from this component to change the glass texture once HP falls below 950.
 */
using UnityEngine;
//DamageManager1 карта повреждений, которую видит пользователь за рулем
public class DamageManager1 : MonoBehaviour
{
    public GameObject explosionPrefab;
    public GameObject NitroPrefab;
    public float damage_ray;
    public float damage_wheel;
    private bool touchingCar;
    public float sensorLength = 30;
    public float frontSensorsAngle = 30;
    public float frontSensorStartPoint = 1;
    public float frontSensorSideDist = 5;
    public GameObject effect;
    public string My_tag = "Terrain";
    public string My_tag1 = "cars";
    public Transform poine;
    public float damageConstant;
    public float HP = 1000f;
    public int money;
    public bool Destroying;
    public float Damage;
    public GameObject SMOKE1;

    public GameObject[] WHEELdest;
    public Transform[] wheel_point;
    public bool delete_wheel;
    public float Timer;
    public int slow;
    public int i;
    public float thrust;
    public bool turbo;
    void OnCollisionEnter(Collision collision)//вычисление повреждения на автомобиле
    {
        // Impacts at a relative speed of 10 or less do nothing here, not even the effect.
        if (collision.relativeVelocity.magnitude > 10f)
        {
            ContactPoint contact = collision.contacts[0];//рассчитаем скоростьстолкновения
            Quaternion rotation = Quaternion.FromToRotation(Vector3.up, contact.normal);
            Vector3 position = contact.point;
            Instantiate(explosionPrefab, position, rotation);//воспроизведем эффект столкновения

            // Damage grows linearly with impact speed: with damageConstant 2 and a speed of 15,
            // Damage is 30, HP drops from 1000 to 970 and add_money grows by 1.5.
            Damage = damageConstant * collision.relativeVelocity.magnitude;//расчитаем уронь

            // This compares against the literal "Terrain", not My_tag; hits on other tags still
            // spawn the effect but cost no HP.
            if(collision.collider.tag == "Terrain")
            {
                HP -= Damage;
                PlayerPrefs.SetFloat("add_money", PlayerPrefs.GetFloat("add_money") + Damage / 20);
                
                // damage_wheel rises by 30 after each wheel is lost, so each later wheel needs a
                // harder hit. The index picked from WHEELdest is also used for wheel_point, so
                // wheel_point needs at least as many entries.
                if (Damage >= damage_wheel)
                {
                    i = Random.Range(0, WHEELdest.Length);
                    // The wheel object is removed after a one second delay, but its WheelCollider
                    // below is disabled at once.
                    Destroy(WHEELdest[i], 1f);
                    Damage = 0;
                    damage_wheel += 30;
                    GameObject wheelObject = wheel_point[i].gameObject;
                    WheelCollider wheelCollider = wheelObject.GetComponent<WheelCollider>();
                    wheelCollider.enabled = false;//отключим коллайдер колеса
                    i++;
                }
            }
        }
        // This check sits outside the speed test, so any contact with a "cars" collider in SLOW
        // mode 2 sets touchingCar, however slow the contact.
        if ((collision.collider.tag == "cars")&& (PlayerPrefs.GetInt("SLOW") == 2))
        {
            touchingCar = true;
        }
    }

    void OnCollisionExit(Collision other)
    {
        // The flag is cleared on leaving any "cars" collider, whatever the SLOW mode.
        if (other.collider.tag == "cars")
        {
            touchingCar = false;
        }
    }

    // Update is called once per frame
    public void Update()
    {
        // slow only mirrors the preference; Sensors reads PlayerPrefs itself.
        slow = PlayerPrefs.GetInt("SLOW");
        if (turbo)
        {
            // The force is added once per frame along the car's forward axis for as long as turbo
            // stays true, and the nitro object is shown only while it does.
            gameObject.GetComponent<Rigidbody>().AddForce(transform.forward * thrust);
            NitroPrefab.SetActive(true);
        }
        else
        {
            NitroPrefab.SetActive(false);
        }
        // This is only the first write of the frame: Sensors runs afterwards, so SLOW mode 1
        // forces 1.0 even while Q is held.
        if (Input.GetKey(KeyCode.Q))
        {
            Time.timeScale = 0.1F;
        }
        else
        {
            Time.timeScale = 1.0F;
        }

        // Once HP reaches zero the timer keeps running, and after 5 seconds Dead is called on
        // every frame from then on; it shows the death effect once.
        if (HP <= 0)
        {
            Timer += Time.deltaTime;//запустим таймер
            
        }
        if (HP < 200)
        {
            // With the default 1000 HP, smoke appears once 800 or more damage has been taken.
            SMOKE1.SetActive(true);
        }
        else
        {
            SMOKE1.SetActive(false);
        }
        // Timer grows by scaled delta time, so while the time scale is 0.1 the 5 second wait takes
        // about 50 real seconds.
        if (Timer > 5)
        {
            Dead();
        }

        Sensors();
    }
    /// <summary>
    /// In SLOW mode 2, any ray that hits My_tag at speed slows time; a miss leaves the scale that
    /// Update set. SLOW 0 (always slow) or 1 (off) then override all of them at the end.
    /// </summary>
    private void Sensors()
    {
        float avoidMul = 0;
        Vector3 sensorStartPos;

        //fl
        Vector3 fl = Quaternion.AngleAxis(frontSensorsAngle, transform.up) * transform.forward;
        // fl and fr are the forward direction turned by plus and minus frontSensorsAngle around
        // the car's up axis; with 30 they point 30 degrees either side of straight ahead.
        Vector3 fr = Quaternion.AngleAxis(-frontSensorsAngle, transform.up) * transform.forward;
        RaycastHit hit;
        sensorStartPos = poine.transform.position;
        // Start points are offset along poine's axes, while ray directions use the car's own
        // transform.
        sensorStartPos += poine.transform.forward * frontSensorStartPoint;
        // Slow motion is triggered only when the ray hits something tagged My_tag and the car's
        // speed is above damage_ray, in SLOW mode 2 like the rays below.
        if (Physics.Raycast(sensorStartPos, transform.forward, out hit, sensorLength))
        {
            Debug.DrawLine(sensorStartPos, hit.point, Color.red);
            if (hit.transform.tag == My_tag)
            {
                if ((gameObject.GetComponent<Rigidbody>().velocity.magnitude > damage_ray)&&(PlayerPrefs.GetInt("SLOW") == 2))
                {
                    Time.timeScale = 0.1F;
                }
            }
        }
        // While touching a car, slow motion is forced and none of the other rays below are cast.
        if(touchingCar)
        {
            Time.timeScale = 0.1F;
        }
        else if ((PlayerPrefs.GetInt("SLOW") == 2))
        {
            // The backward ray uses the full sensorLength; the left, right and up rays reach only
            // 0.2 of it (6 units at the default 30).
            if (Physics.Raycast(sensorStartPos, -transform.forward, out hit, sensorLength))
            {
                Debug.DrawLine(sensorStartPos, hit.point, Color.red);
                if (hit.transform.tag == My_tag)
                {
                    if (gameObject.GetComponent<Rigidbody>().velocity.magnitude > damage_ray)
                    {
                        Time.timeScale = 0.1F;
                    }
                }
            }
            if (Physics.Raycast(sensorStartPos, -transform.right, out hit, sensorLength*0.2f))
            {
                Debug.DrawLine(sensorStartPos, hit.point,Color.green);
                if (hit.transform.tag == My_tag)
                {
                    if (gameObject.GetComponent<Rigidbody>().velocity.magnitude > damage_ray)
                    {
                        Time.timeScale = 0.1F;
                    }
                }
            }
            if (Physics.Raycast(sensorStartPos, transform.right, out hit, sensorLength * 0.2f))
            {
                Debug.DrawLine(sensorStartPos, hit.point, Color.green);
                if (hit.transform.tag == My_tag)
                {
                    if (gameObject.GetComponent<Rigidbody>().velocity.magnitude > damage_ray)
                    {
                        Time.timeScale = 0.1F;
                    }
                }
            }
            if (Physics.Raycast(sensorStartPos, transform.up, out hit, sensorLength * 0.2f))
            {
                Debug.DrawLine(sensorStartPos, hit.point, Color.green);
                if (hit.transform.tag == My_tag)
                {
                    if (gameObject.GetComponent<Rigidbody>().velocity.magnitude > damage_ray)
                    {
                        Time.timeScale = 0.1F;
                    }
                }
            }

            //front right
            sensorStartPos += poine.transform.right * frontSensorSideDist;
            // From the right-shifted start, the forward ray reaches 0.9 of sensorLength (27 at 30)
            // and the fl ray 0.7 (21).
            if (Physics.Raycast(sensorStartPos, transform.forward, out hit, sensorLength*0.9f))
            {
                Debug.DrawLine(sensorStartPos, hit.point, Color.blue);
                if (hit.transform.tag == My_tag)
                {
                    if (gameObject.GetComponent<Rigidbody>().velocity.magnitude > damage_ray)
                    {
                        Time.timeScale = 0.1F;
                    }
                }
            }

            if (Physics.Raycast(sensorStartPos, fl, out hit, sensorLength * 0.7f))
            {
                Debug.DrawLine(sensorStartPos, hit.point, Color.blue);
                if (hit.transform.tag == My_tag)
                {
                    if (gameObject.GetComponent<Rigidbody>().velocity.magnitude > damage_ray)
                    {
                        Time.timeScale = 0.1F;
                    }
                }
            }

            // The start point is rebuilt from poine and then shifted left by the same side
            // distance; both rays from it reach 0.8 of sensorLength (24 at 30).
            sensorStartPos = poine.transform.position;
            sensorStartPos += poine.transform.forward * frontSensorStartPoint;
            sensorStartPos -= poine.transform.right * frontSensorSideDist;
            if (Physics.Raycast(sensorStartPos, transform.forward, out hit, sensorLength*0.8f))
            {
                Debug.DrawLine(sensorStartPos, hit.point, Color.blue);
                if (hit.transform.tag == My_tag)
                {
                    if (gameObject.GetComponent<Rigidbody>().velocity.magnitude > damage_ray)
                    {
                        Time.timeScale = 0.1F;
                    }
                }
            }
            if (Physics.Raycast(sensorStartPos, fr, out hit, sensorLength * 0.8f))
            {
                Debug.DrawLine(sensorStartPos, hit.point, Color.blue);
                if (hit.transform.tag == My_tag)
                {
                    if (gameObject.GetComponent<Rigidbody>().velocity.magnitude > damage_ray)
                    {
                        Time.timeScale = 0.1F;
                    }
                }
            }
        }
        // Modes 0 and 1 are checked after every ray, so they win over both the ray results and the
        // Q key.
        if ((PlayerPrefs.GetInt("SLOW") == 0))
        {
            Time.timeScale = 0.1F;
        }
        if ((PlayerPrefs.GetInt("SLOW") == 1))
        {
            Time.timeScale = 1F;
        }
    }

    public void Dead()
    {
        // If no effect is assigned, nothing spawns and Destroying stays false.
        if (effect && !Destroying)
        {
            Destroying = true;
            Instantiate(effect, transform.position, transform.rotation);
        }

    }
}
