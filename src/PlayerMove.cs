/*
 * Drives a player robot from cross-platform input. Each frame it reads buttons and joystick axes,
 * feeds them to the Animator, and switches between melee (mode 0) and ranged (mode 1) weapons,
 * speed and turn rate. It then rotates and moves a CharacterController. Start caches the Animator
 * and picks Player_tag and shield stats from PlayerPrefs. Touching an "Ice" trigger sets FREEZE,
 * which disables the controller and Animator until freeze_time has passed. Freeze timing, turning
 * and movement all use unscaled delta time, so slow motion from Time.timeScale does not slow the
 * player.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class PlayerMove : MonoBehaviour
{
    public GameObject[] PICKUP;
    private Animator animator;
    public float respawnTimer;
    public bool JUMP;
    public bool FIRE;
    public bool Speed;
    public bool Rifle;
    public bool SUPER;
    public bool car;
    public bool shield;
    public bool anim_super;
    public bool knife;
    public GameObject effect;
    public Transform got;
    public float h, v, SP;
    public int mode; //0-рукопашная атака 1-атака на дальние растояния
    public float xVelocity;
    public float zVelocity;
    public float speed = 6.0f;//скорость в метрах
    public float jumpSpeed = 8.0f;
    public float gravity = 20.0f; //гравитация
    public float TURN = 20.0f; //разворот
    /// <summary>
    /// Kept between frames: vertical speed builds up through gravity in the air, and the horizontal
    /// part is rebuilt only while grounded, so mid-air movement keeps the last grounded direction.
    /// </summary>
    private Vector3 moveDirection = Vector3.zero;
    public GameObject weapon;
    public GameObject weapon1;
    public GameObject sword;
    public GameObject super;

    public bool rifle_shoot;
    public bool test_photon;
    public bool FIRED;//производится ли выстрел?
    public bool FREEZE; //проверка нужно ли остановить мгновенно все действия игрока
    public float timer;
    public float fired_time; // время задержки для следующего выстрела
    public float freeze_time; 
    public int Shield_armour_damage;
    public int Shield_armour;
    public int Shield_weap;
    public int Shield_weap_damage;
    public bool SET_MODEr;
    public GameObject CAN_WEAP;
    public GameObject CAN_SWORD;
    public string Player_tag;
    public AudioSource walk;
    public AudioSource jump;
    public AudioSource transfor;

    void Awake()
    {
      
    }
    void Start()//пользовательские инициализации
    {
        // Starts with SET_MODEr false and CAN_WEAP shown, the same state SET_MODE sets when it
        // switches to melee.
        SET_MODEr = false;
        CAN_WEAP.SetActive(true);
        CAN_SWORD.SetActive(false);
        animator = GetComponent<Animator>();

        // Only values 1 to 5 set Player_tag; any other value leaves whatever the Inspector set.
        if(PlayerPrefs.GetInt("selectedPlayer") == 1)
        {
            Player_tag = "Robot_mustang_";
        }
        if (PlayerPrefs.GetInt("selectedPlayer") == 2)
        {
            Player_tag = "Robot_corvette_";
        }
        if (PlayerPrefs.GetInt("selectedPlayer") == 3)
        {
            Player_tag = "Robot_nissan_";
        }
        if (PlayerPrefs.GetInt("selectedPlayer") == 4)
        {
            Player_tag = "Robot_camaro_";
        }
        if (PlayerPrefs.GetInt("selectedPlayer") == 5)
        {
            Player_tag = "Robot_toyota_";
        }
        // In the same way, only shield values 1 to 3 load armour and weapon stats; otherwise both
        // keep their previous values.
        if (PlayerPrefs.GetInt("selectedshield") == 1)
        {
            Shield_armour = PlayerPrefs.GetInt("Shield_1_armour");
            Shield_weap = PlayerPrefs.GetInt("Shield_1_weap");
        }

        if (PlayerPrefs.GetInt("selectedshield") == 2)
        {
            Shield_armour = PlayerPrefs.GetInt("Shield_2_armour");
            Shield_weap = PlayerPrefs.GetInt("Shield_2_weap");
        }
        if (PlayerPrefs.GetInt("selectedshield") == 3)
        {
            Shield_armour = PlayerPrefs.GetInt("Shield_3_armour");
            Shield_weap = PlayerPrefs.GetInt("Shield_3_weap");
        }
    }
    void PlayFootstep()
    {
            if (!walk.isPlaying)
            {
                walk.Play();
            }
    }
    /// <summary>
    /// Toggles on SET_MODEr alone. The Rifle and Knife buttons in Update change mode without
    /// touching SET_MODEr, so the next toggle may set the mode that is already active.
    /// </summary>
    public void SET_MODE()
    {
        if (!SET_MODEr)
        {
            mode = 0;
            SET_MODEr = true;
            CAN_WEAP.SetActive(true);
            CAN_SWORD.SetActive(false);
        }
        else
        {
            mode = 1;
            SET_MODEr = false;
            CAN_WEAP.SetActive(false);
            CAN_SWORD.SetActive(true);
        }
    }
    void Update()
    {
        AnimatorStateInfo currentState = animator.GetCurrentAnimatorStateInfo(0);
        // Jump and SUPER are true only on the frame the button goes down; the other buttons stay
        // true while held.
        JUMP = CrossPlatformInputManager.GetButtonDown("Jump");
        FIRE = CrossPlatformInputManager.GetButton("FIRE");
        Rifle = CrossPlatformInputManager.GetButton("Rifle");
        knife = CrossPlatformInputManager.GetButton("Knife");
        SUPER = CrossPlatformInputManager.GetButtonDown("SUPER");
        car = CrossPlatformInputManager.GetButton("car");
        shield = CrossPlatformInputManager.GetButton("Shield");
        h = CrossPlatformInputManager.GetAxis("HorizontalJoystick");
        v = CrossPlatformInputManager.GetAxis("VerticalJoystick");

        animator.SetFloat("h", h);
        animator.SetFloat("v", v);

        CharacterController controller = GetComponent<CharacterController>();
        // The Animator has already received h and v above; zeroing them here stops only this
        // frame's turning and movement.
        if (FREEZE)//если мы заморожены
        {
            controller.enabled = false;
            animator.enabled = false;
            h = 0;
            v = 0;
            timer += Time.unscaledDeltaTime;

            // When the freeze ends, the axes are read again, so input takes effect on the same
            // frame.
            if (timer >= freeze_time)//если время заморозки истекло 
            {
                FREEZE = false;
                controller.enabled = true;
                animator.enabled = true;
                h = CrossPlatformInputManager.GetAxis("HorizontalJoystick");
                v = CrossPlatformInputManager.GetAxis("VerticalJoystick");
                timer = 0;
            }
        }
        if (car)//трансформация
        {
            animator.SetBool("transform", true);
            // The transform sound is not restarted while it is already playing, so holding the
            // button plays it once at a time.
            if (!transfor.isPlaying)
            {
                transfor.Play();
            }
        }
        else
        {
            animator.SetBool("transform", false);
        }
        if (Rifle)
        {
            mode = 1;
        }

        // Knife is checked after Rifle, so holding both leaves mode 0.
        if (knife)
        {
            mode = 0;
        }

        if (mode == 1)//если мы в режиме дальнего боя
        {
            weapon.SetActive(true);
            weapon1.SetActive(true);
            sword.SetActive(false);
            animator.SetLayerWeight(1, 0);
            // In ranged mode animator layer 2 is fully on and layer 1 off; speed and turn rate are
            // the same whether or not FIRE is held.
            animator.SetLayerWeight(2, 1);
            if (FIRE)
            {
                animator.SetBool("Fire", true);
                speed = 8.0f;//скорость в метрах
                TURN = 110.0f; //разворот
            }
            else
            {
                animator.SetBool("Fire", false);
                speed = 8.0f;//скорость в метрах
                TURN = 110.0f; //разворот
            }
        }
        if (mode == 0)//если мы в режиме ближнего боя
        {
            weapon.SetActive(false);
            weapon1.SetActive(false);
            sword.SetActive(true);
            animator.SetLayerWeight(2, 0);
            animator.SetLayerWeight(1, 1);
            if (FIRE)
            {
                animator.SetBool("Fight", true);
                // A melee attack slows the player from 8 to 2 and the turn rate from 110 to 6.
                speed = 2.0f;//скорость в метрах
                TURN = 6.0f; //разворот
            }
            else
            {
                animator.SetBool("Fight", false);
                speed = 8.0f;//скорость в метрах
                TURN = 110.0f; //разворот
            }
        }

        // The footstep sound only plays while grounded and pushing forward past 0.3; each such
        // frame invokes it once, and the invoke is cancelled on any other frame.
        if (controller.isGrounded && v > 0.3f)
        {
            Invoke("PlayFootstep", 0f);
        }
        else
        {
            CancelInvoke("PlayFootstep");
        }

        // TURN is in degrees per second: h = 1 with TURN 110 turns 110 degrees each second.
        transform.Rotate(new Vector3(0, h * Time.unscaledDeltaTime * TURN, 0));//поворот

        if (controller.isGrounded)
        {
            // SP is read before it is updated below, so a change of Speed applies from the next
            // grounded frame. With v 1, SP 1 and speed 8, this gives 8 units per second forward.
            moveDirection = new Vector3(0, 0, v * SP);
            if (Speed)
            {
                SP = 2;
            }
            else
            {
                SP = 1;
            }
            moveDirection = transform.TransformDirection(moveDirection);
            moveDirection *= speed;
            if (JUMP)
            {
                moveDirection.y = jumpSpeed;
                if (!jump.isPlaying)
                {
                    jump.Play();
                }
                animator.SetBool("Jump", true);
            }
            else
            {
                animator.SetBool("Jump", false);
            }
        }
        // Gravity is applied every frame, grounded or not. With jumpSpeed 8 and gravity 20, upward
        // speed reaches zero after 0.4 seconds.
        moveDirection.y -= gravity * Time.unscaledDeltaTime;
        controller.Move(moveDirection * Time.unscaledDeltaTime);
        animator.SetFloat("Speed", v);
    }
    /// <summary>
    /// Because this method exists, Unity hands the Animator's root motion to it; it only derives
    /// xVelocity and zVelocity, e.g. Speed 1 and a velocity.x of 8 give 2.
    /// </summary>
    void OnAnimatorMove()
    {
        animator = GetComponent<Animator>();
        CharacterController controller = GetComponent<CharacterController>();
        if (controller.isGrounded)
        {
            xVelocity = animator.GetFloat("Speed") * controller.velocity.x * 0.25f;
            zVelocity = animator.GetFloat("Speed") * controller.velocity.z * 0.25f;
        }
    }
    public void OnTriggerStay(Collider hitCollider)
    {
        // timer is not reset here, so staying on ice does not lengthen a freeze that is already
        // running.
        if ("Ice" == hitCollider.tag)
        {
            FREEZE = true;
        }
    }
    void Firing(Vector3 way)
    {
    }
}
