/*
 * Runs the bow game: it holds score and health, wires the UI buttons to fire modes and turns
 * left-half drags into aim. Start fetches and sets up the projectile and drag modules, points the
 * drag callback at dummyLocator and gives each mode button a delegate that selects its mode and
 * fires at once. FireDependOnMode dispatches to the mode's fire method, then CoReloading blocks
 * firing for that mode's interval. Other scripts use Instance to read targetLocator, add score and
 * take health.
 */
using UnityEngine;
using System.Collections;

public class ACH_SimpleBow : MonoBehaviour
{
    const int MAX_HEALTH = 100;
    /// <summary>
    /// Matches LINEAR_MISSILE, the last FireMode value.
    /// </summary>
    const int MAX_FIRE_MODE_ID = 7;
    public static ACH_SimpleBow Instance;
	
    ACH_Projectile projectileController;
    ACH_DragInput dragInput;

    public GameObject bulletDNA;
    public GameObject multiMissileDNA;
    public GameObject linearMissileDNA;
    
    public GameObject fireTotemMissileDNA;
    public GameObject iceTotemMissileDNA;
    public GameObject thunderboltDNA;
    public GameObject magicBulletDNA;
    
    public Jalratra_NGUIButton[] buttons;
    public UILabel[] modeLabels;

    public Jalratra_NGUIButton fireButton;
    public UILabel reloadLabel;
	
    public UILabel scoreLabel;
    int score;
    
    int health;
    public UILabel healthLabel;

    public Transform spawnLocator;
    public Transform targetLocator;
    public Transform dummyLocator;

    public float fireSpeed;
    float damping = 3;
    float sensitivity = 50;
	Vector3 oldLocatorPos;

    public enum FireMode
    {
        NONE,
        SINGLE,
        THUNDER_BOLT,
        ICE_TOTEM_MISSILE,
        MULTI_MISSILE,
        FIRE_TOTEM_MISSILE,
        JERICHO,
        LINEAR_MISSILE
    }
	
    public FireMode _fireMode = FireMode.SINGLE;

    public FireMode fireMode
    {
        get
        {
            return _fireMode;
        }
        set
        {
            _fireMode = value;
			
            for(int i = 0; i < buttons.Length; i++)
                buttons[i].transform.localScale = Vector3.one * ((int)_fireMode == i ? 0.82f : 0.64f);
        }
    }

    public AudioClip fireClip;
    public AudioClip explosionClip;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        projectileController = ACH_Projectile.Instance;
        projectileController.Setup();

        dragInput = ACH_DragInput.Instance;
        dragInput.Setup();

        // Ignores any frame whose pointer is in the right half of the screen. Otherwise
        // dummyLocator moves from its press-time position along the drag mapped onto x/z, scaled
        // by sensitivity over screen width. A 100-pixel rightward drag on an 800-wide screen moves
        // it 100 × 50 / 800 = 6.25 along x.
        dragInput.draggingCallback = (_angle, _distance, _duration) =>
        {
			if(Input.mousePosition.x > Screen.width * 0.5f)
				return;
			
	        dummyLocator.localPosition = oldLocatorPos +  new Vector3(Mathf.Cos(_angle), 0, Mathf.Sin(_angle)) * _distance * sensitivity / Screen.width;
		};

        dragInput.dragFinishCallback = (_angle, _distance, _duration) =>
        {
			
		};

		isCanFire = true;
		
        score = 0;
		health = MAX_HEALTH;
		
        UpdateScoreLabel();
        UpdateHealthLabel();

        reloadLabel.enabled = false;

        fireButton.mouseDownDelegate = () =>
        {
            FireDependOnMode();
        };
		
        for(int i = 0; i < buttons.Length; i++)
        {
            // A per-iteration copy, so each lambda captures its own mode rather than the loop's
            // final value.
            int modeIndex = i;
			
            buttons[i].mouseDownDelegate = () =>
            {
                fireMode = (FireMode)modeIndex;
                FireDependOnMode();
                
            };
            // Labels show the enum names, in the same index order as the buttons.
            modeLabels[i].text = ((FireMode)modeIndex).ToString();
        }

        // With NONE, firing matches no branch but still runs CoReloading, using the 0.05 s entry.
        fireMode = FireMode.NONE;
        
        // After two seconds, switches ACH_CCTV to locator 1.
        Invoke("MoveCam", 2);
    }
    
    // 모드 ID로 변환
    public void SetFireMode(int id)
    {
        // Ids above 7 are clamped to LINEAR_MISSILE, and all other values are cast unchanged.
        if(id > MAX_FIRE_MODE_ID)
            id = MAX_FIRE_MODE_ID;
            
        fireMode = (FireMode)id;
    }
    
    /// <summary>
    /// Uses the same dispatch as FireDependOnMode but without the isCanFire check and without
    /// starting a reload.
    /// </summary>
    public void FireDependOnId()
    {
        if(fireMode == FireMode.SINGLE)
        {
            FireArrow();
        }
        else if (fireMode == FireMode.JERICHO)
        {
            FireJericho();
        }
        else if (fireMode == FireMode.MULTI_MISSILE)
        {
            FireMultiMissile();
        }
        else if (fireMode == FireMode.LINEAR_MISSILE)
        {
            FireLinearMissile();
        }
        else if (fireMode == FireMode.FIRE_TOTEM_MISSILE)
        {
            FireTotemFireArrow();
        }
        else if (fireMode == FireMode.ICE_TOTEM_MISSILE)
        {
            FireTotemIceArrow();
        }
        else if (fireMode == FireMode.THUNDER_BOLT)
        {
            FireThunderbolt();
        }
    }

    /// <summary>
    /// Indexed by (int)fireMode, one entry per mode: NONE waits 0.05 s, THUNDER_BOLT 2 s and every
    /// other mode 3 s.
    /// </summary>
    float[] fireIntervals = new float[] { 0.05f, 3, 2, 3, 3, 3, 3, 3};
	
   	void FireDependOnMode()
    {
		// isCanFire is false while CoReloading runs, so presses during a reload do nothing,
		// although a mode button still changes the mode first.
		if(!isCanFire)
			return;
			
        if(fireMode == FireMode.SINGLE)
        {
            FireArrow();
        }
        else if (fireMode == FireMode.JERICHO)
        {
            FireJericho();
        }
        else if (fireMode == FireMode.MULTI_MISSILE)
        {
            FireMultiMissile();
        }
        else if (fireMode == FireMode.LINEAR_MISSILE)
        {
            FireLinearMissile();
        }
        else if (fireMode == FireMode.FIRE_TOTEM_MISSILE)
        {
            FireTotemFireArrow();
        }
        else if (fireMode == FireMode.ICE_TOTEM_MISSILE)
        {
            FireTotemIceArrow();
        }
        else if (fireMode == FireMode.THUNDER_BOLT)
        {
            FireThunderbolt();
        }
        StartCoroutine("CoReloading");
    }
    
    
    void MoveCam()
    {
        ACH_CCTV.Instance.index = 1;
    }

    public void AddScore()
    {
		score++;
        UpdateScoreLabel();
    }
    
    private void UpdateScoreLabel()
    {
        scoreLabel.text = string.Format("Score : {0}", score);
    }

    public void DecreaseHealth()
    {
		// Each escaped monster costs 5 of 100, so 20 escapes bring health to 0, where it stays.
		health -= 5;
		if(health < 0)
			health = 0;
        
        UpdateHealthLabel();
    }
    
    private void UpdateHealthLabel()
    {
        healthLabel.text = string.Format("Health : {0}", health);
    }

    private void Update()
    {
        if(Input.GetMouseButtonDown(0))
        {
			// Stores the press-time position so the drag callback offsets from it instead of
			// piling up offsets each frame.
			oldLocatorPos = dummyLocator.localPosition;
			
		    dragInput.StartDrag();
		    
		    
        }
    }
	
    bool isCanFire;
    IEnumerator CoReloading()
    {
        fireButton.gameObject.SetActive(false);
        reloadLabel.enabled = true;
        
        isCanFire = false;
        
        // The interval is read when the wait begins, so changing mode mid-reload does not shorten
        // or lengthen it.
        yield return new WaitForSeconds(fireIntervals[(int)fireMode]);
        
        reloadLabel.enabled = false;
        fireButton.gameObject.SetActive(true);
        
        isCanFire = true;
    }

    /// <summary>
    /// The only fire method here that plays fireClip.
    /// </summary>
    void FireArrow(Vector3 pos)
    {
        GameObject arrow = Instantiate(bulletDNA) as GameObject;

        projectileController.Fire(arrow.transform, spawnLocator.position, pos, fireSpeed);
        AudioSource.PlayClipAtPoint(fireClip, Vector3.zero);
		
    }

    void FireMultiMissile()
    {
        GameObject arrow = Instantiate(multiMissileDNA) as GameObject;

        projectileController.Fire(arrow.transform, spawnLocator.position, targetLocator.position, fireSpeed);
    }

    void FireLinearMissile()
    {
        GameObject arrow = Instantiate(linearMissileDNA) as GameObject;
        
        projectileController.Fire(arrow.transform, spawnLocator.position, targetLocator.position, fireSpeed);
    }
    
    void FireArrow()
    {
        GameObject arrow = Instantiate(bulletDNA) as GameObject;

        projectileController.Fire(arrow.transform, spawnLocator.position, targetLocator.position, fireSpeed);
    }

    public float jerichoRadius = 1;
    public int jerichoAmount = 10;
	public float jerichoInterval = 0.01f;
	
    void FireJericho()
    {
		StartCoroutine("CoFireJerichoArrow");
    }
    
    void FireTotemFireArrow()
    {
        GameObject arrow = Instantiate(fireTotemMissileDNA) as GameObject;
        
        projectileController.Fire(arrow.transform, spawnLocator.position, targetLocator.position, fireSpeed);
    }
    
    void FireTotemIceArrow()
    {
        GameObject arrow = Instantiate(iceTotemMissileDNA) as GameObject;
        
        projectileController.Fire(arrow.transform, spawnLocator.position, targetLocator.position, fireSpeed);
    }
    
    void FireThunderbolt()
    {
        // No projectile: the effect appears directly at the target and is destroyed after 0.5 s.
        Destroy(Instantiate(thunderboltDNA, targetLocator.position, Quaternion.identity), 0.5f);
    }
    
    public void FireMagicBullet(int index)
    {
        GameObject arrow = Instantiate(magicBulletDNA) as GameObject;
        
        ACH_TotemMissile totemMissile = arrow.GetComponent<ACH_TotemMissile>();
        // magicBulletDNA must carry ACH_TotemMissile, whose id receives index.
        totemMissile.id = index;
        
        projectileController.Fire(arrow.transform, spawnLocator.position, targetLocator.position, fireSpeed);
    }
	
    /// <summary>
    /// Fires jerichoAmount - 1 fire-totem missiles, one per jerichoInterval wait, at random points
    /// within jerichoRadius of the target on the x/z plane, then fires one plain arrow straight at
    /// the target. With the defaults that is 9 scattered missiles over at least 0.09 s, followed by
    /// the center arrow.
    /// </summary>
    IEnumerator CoFireJerichoArrow()
    {
		for(int i = 0; i < jerichoAmount - 1; i++)
		{
			Vector2 randCircle = Random.insideUnitCircle * jerichoRadius;
			
			GameObject arrow = Instantiate(fireTotemMissileDNA) as GameObject;
			projectileController.Fire(arrow.transform, spawnLocator.position, targetLocator.position + new Vector3(randCircle.x, 0, randCircle.y), fireSpeed);
			
			yield return new WaitForSeconds(jerichoInterval);
		}
		
		FireArrow(targetLocator.position);
   }
}
