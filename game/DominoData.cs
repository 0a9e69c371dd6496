using UnityEngine;
using System.Collections;

// #############################################################################
// # Superklasse fuer alle Container- wie auch Stonedominoarten                #
// #############################################################################
public class DominoData : MonoBehaviour
{
	public DominoType dominoType;												//< Dominotyp
	public DominoState dominoState;												//< Falls Container oder Stein aufgerichtet ist, stone unten drin
	public DominoSubState dominoSubState;
	public float drag = 0.01f;													//< Luftwiderstand
	public GameObject particleEffect;											//< Prafabreferenz fuer Partikeleffekt
	public GameObject nextInLine;												//< naechster Dominostein im Pfad
	public Vector3 closestPathPoint = Vector3.zero;								//< naechster Wegpunkt

	protected GameObject particleHitGO;											//< Referenz auf instanziierten Hit-Particle
	protected GameObject particleChild;											//< instanziierter Partikeleffekt als Kind diesen Steines
	protected int dominoValue;													//< Highscore
	protected GameObject bigCollider;											//< Collider, der aktiv wird, wenn ein Stein kippt, zwecks Beruehrung, um den Container eventuell umzukippen. Wasser daher immer verteil in naechsten und uebernaechsten Domino
	protected Vector3 initialPosition;											//< Am Ende wird der Stein wieder an diese Position gesetzt
	protected Ray ray;
	protected RaycastHit rayHit;
	protected AudioSource audioSource;											//< AudioClip bei dem Impakt des aufkippenden oder gekippten Steines
	protected Rigidbody rigidBody;												//< Physikeigenschaften bleiben fuer die Loesung des Spiels erhalten auch wenn der Stein momentan nicht angesehen wird

	// -------------------------------------------------------------------------

	protected virtual void Awake()
	{
		this.initialPosition = this.transform.position;
		this.dominoValue = 10;
		this.rigidBody = this.GetComponent<Rigidbody>();
		// Each stone gets its own AudioSource so fall sounds can overlap.
		this.audioSource = this.gameObject.AddComponent<AudioSource>();
		this.audioSource.playOnAwake = false;
		this.audioSource.clip = Resources.Load("Stone_Hit_3") as AudioClip;
	}

	protected virtual void Start()
	{
		this.rigidBody.drag = this.drag;
		this.rigidBody.angularDrag = 0.05f;
		// One hit effect per stone is created at start and only shown when it falls.
		this.particleHitGO = (GameObject)Instantiate(PersistentSingleton<GameController>.inst.particleEffectHit, this.transform.position, Quaternion.identity);
		this.particleHitGO.SetActive(false);
	}

	protected void SetFallen()
	{
		if (LevelCounter.useSound)
		{
			this.audioSource.Play();
		}
		if (!LevelCounter.gameOver)
		{
			this.StartCoroutine(this.ChangeColor(Time.time));
		}
		this.StartCoroutine(this.SetCollisionDiscrete());
		this.dominoState = DominoState.Fallen;
		this.dominoSubState = DominoSubState.None;
		this.particleHitGO.transform.position = this.gameObject.transform.position+new Vector3(0.0f, 1.0f, 0.0f);
		this.particleHitGO.SetActive(true);
		this.StartCoroutine(this.DestroyHitEffect());
		// Each fall resets this timer to 1.6, which CameraFollow reads as non-negative while
		// following the falling stone.
		LevelCounter.gameOverTime = 1.6f;
		// Removing a stone not in the list does nothing, so a repeated call is harmless.
		PersistentSingleton<GameController>.inst.standingStones.Remove(this.gameObject);
		if (!LevelCounter.gameOver)
		{
			ActivateFollowCam follow = this.GetComponent<ActivateFollowCam>();
			if (follow != null)
			{
				follow.Trigger();
			}
		}
	}

    /// <summary>
    /// Set the Rigidbodies Collision Detection Mode to Discrete after the stone has hit the ground.
    /// This is necessary as Continuous Dynamic Mode can glitch the physics of domino stones that
    /// are knocked over.
    /// </summary>
	protected IEnumerator SetCollisionDiscrete()
	{
		yield return new WaitForSeconds(0.4f);
		if (this.rigidBody.collisionDetectionMode != CollisionDetectionMode.Discrete)
		{
			this.rigidBody.collisionDetectionMode = CollisionDetectionMode.Discrete;
		}
	}

    /// <summary>
    /// Apply an additional force to the domino stone after it has hit the ground, so that
    /// it properly topples over.
    /// </summary>
	protected IEnumerator ProperTopple()
	{
		yield return new WaitForSeconds(0.6f);
		// Near 0 the forward axis is horizontal; below 0.5 it is still more than 60 degrees from
		// vertical.
		float dotProduct = Mathf.Abs(Vector3.Dot(Vector3.up, this.gameObject.transform.forward));
		if (dotProduct < 0.5f)
		{
			// VelocityChange ignores mass, adding 12 units per second along forward.
			this.rigidBody.AddForce(this.gameObject.transform.forward.normalized*12.0f, ForceMode.VelocityChange);
		}
	}
	
	protected IEnumerator DestroyHitEffect()
	{
		// Destroys the effect after 1.5 seconds; SetFallen would fail if run again on this stone.
		yield return new WaitForSeconds(1.5f);
		Destroy(this.particleHitGO);
	}
	
	public void DestroyDomino()
	{
		this.gameObject.SetActive(false);
	}

	protected void AddCollider(float radius)
	{
		this.bigCollider = new GameObject();
		this.bigCollider.name = "Big_Collider";
		this.bigCollider.transform.position = this.transform.position;
		this.bigCollider.transform.parent = this.transform;
		SphereCollider colScript = this.bigCollider.AddComponent<SphereCollider>();
		colScript.isTrigger = true;
		colScript.radius = radius;
	}

	protected void RemoveCollider()
	{
		Destroy(this.bigCollider);
	}

	private IEnumerator ChangeColor(float startTime)
	{
		float percentage = 0.0f;
		while (percentage < 1.0f)
		{
			percentage = Mathf.InverseLerp(startTime, startTime+1.0f, Time.time);
			Color newColor = Color.Lerp(PersistentSingleton<GameController>.inst.dominoColorActive, PersistentSingleton<GameController>.inst.dominoColorInactive, percentage);
			// Accessing material creates a per-stone copy so only this stone recolours.
			this.GetComponent<Renderer>().material.color = newColor;
			yield return 0;
		}
	}
	
	protected void GenerateParticleEffect(Color particleColor, bool centered = false)
	{
		Vector3 spawnPoint = this.transform.position;
		if (!centered)
		{
			// Non-centered effects sit 0.55 below the stone's origin, centered ones 0.25 above.
			spawnPoint.y = this.gameObject.transform.position.y-0.55f;
		}
		else
		{
			spawnPoint.y = this.gameObject.transform.position.y+0.25f;
		}
		this.particleChild = (GameObject)(Instantiate(this.particleEffect, spawnPoint, Quaternion.identity));
		this.particleChild.transform.parent = this.transform;
		this.particleChild.GetComponent<ParticleSystem>().startColor = particleColor;
		// The effect starts hidden until a subclass activates it.
		this.DeactivateParticleEffect();
	}
	
	protected void ActivateParticleEffect(bool doActivate = true)
	{
		this.particleChild.SetActive(doActivate);
	}

	protected void DeactivateParticleEffect()
	{
		this.ActivateParticleEffect(false);
	}

	protected virtual void HandleToppling()
	{
		this.SetFallen();
	}

	protected virtual void Update()
	{
		
	}

	protected virtual void FixedUpdate()
	{
		if (this.dominoState == DominoState.Standing)
		{
			// Tilt beyond about 18 degrees from upright counts as toppled; being set to Fallen
			// stops this running twice.
			if (this.transform.up.y < 0.95f) // water container might be a bit (!) skewed, but for sure it's not standing anymore
			{
				PersistentSingleton<GameController>.inst.SetActionDomino(this.gameObject);
				this.HandleToppling();
			}
		}
	}
}
