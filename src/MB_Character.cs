using UnityEngine;
using System.Collections.Generic;

public class MB_Character : MonoBehaviour {

	public enum MB_CharacterState {
		MB_CharacterStateOnWheel = 0,			// character is on wheel
		MB_CharacterStateJump,					// character jump
		MB_CharacterStateFall,					// character falls
	}

	// Force
	public float m_gravity = 200.0f;			// particle gravity
	public float m_radiusAdd = 20.0f;			// add distance of wheel radius

	// Jumping
	public float m_jumpSpeed = 200.0f;			// jump speed if character on wheel
	public Vector2 m_jumpStandard;				// jump speed if character jump from standard wall
	public Vector2 m_jumpStuck;					// jump speed if character jump from stuck wall
	
	// Blink
	public float m_blinkTimerMax = 2.0f;		// blink timer for immortal bonus
	public float m_blinkPerSec = 1.0f;			// blink frequency

	// Sliding
	public float m_slideFactor;					// factor of sliding force

	// Textures
	Texture2D m_textureHead;					// head texture
	Texture2D m_textureLeft;					// turning to left texture
	Texture2D m_textureRight;					// turning to right texture

	// Generic
	MB_CharacterState m_state;					// character state
	float m_stateTime;							// character state time
	int m_character;							// character type
	bool m_dead = false;						// true if character dies

	// Initiation
	MB_Game m_game = null;						// game mechanism
	Rigidbody m_body = null;					// body mechanism
	List<MB_Bonus> m_bonuses = new List<MB_Bonus>(32);			// cache for active bonuses
	
	// Wheel things
	MB_Wheel m_wheel = null;					// wheel we are on
	float m_wheelAngle;							// angle on wheel we are
	
	// Jump things
	Vector3 m_jumpDirection;					// jumping direction

	// Pause things
	Vector3 m_backupVelocity;					// linear velocity backup
	Vector3 m_backupAngularVelocity;			// angular velocity backup
	Vector3 m_backupScale;						// scale backup
	
	// Wall influence cache things
	MB_Wall m_wall = null;						// wall contact
	float m_wallTimer = 0.0f;					// timer for disabling
	bool m_wallDisabling = false;				// true if we are disabling sliding or stuck
	Vector3 m_wallForceCollision = Vector3.zero;	// cache for wall force
	Vector3 m_wallForceSliding = Vector3.zero;		// cache for wall sliding force

	// Sounds
	AudioSource m_soundJump;					// jump sound
	AudioSource m_soundOnWheel;					// on wheel sound

	// Bonuses
	List<GameObject> m_shields = new List<GameObject>(2);			// children objects for shield

	// Timer for immortal bonus
	bool m_blink;						// true if we must blink (seen in is immortal)
	float m_blinkTimer;					// when timer is enough, we can stop blinking

	// Initiation
	void Start()
	{
		// get character id
		m_character = MB_PersistentData.m_instance.GetCharacter() + 1;

		// get textures
		m_textureHead = Resources.Load("Bitmaps/Characters/Character_Head_" + m_character.ToString("d2")) as Texture2D;
		m_textureLeft = Resources.Load("Bitmaps/Characters/Character_Left_" + m_character.ToString("d2")) as Texture2D;
		m_textureRight = Resources.Load("Bitmaps/Characters/Character_Right_" + m_character.ToString("d2")) as Texture2D;

		// find game
		m_game = FindObjectOfType(typeof(MB_Game)) as MB_Game;
		// find body
		m_body = GetComponent<Rigidbody>();
		// find backup of scale
		m_backupScale = transform.localScale;

		// find canvas of bonus
		m_shields = Utility_Misc.FindChildrenByName(transform, "Shield_");
		// sort shield for yet active
		m_shields.Sort(delegate(GameObject p1 , GameObject p2){ return p1.name.CompareTo(p2.name); });
		// clear cache for active bonuses
		m_bonuses.Clear();
		
		// find sounds
		m_soundJump = Utility_Misc.FindChildByName(transform, "Sound_Jump").GetComponent<AudioSource>();
		m_soundOnWheel = Utility_Misc.FindChildByName(transform, "Sound_OnWheel").GetComponent<AudioSource>();
	}

	public Vector3 GetBackupScale() {
		return m_backupScale;
	}

	// called when we destroy a time wheel
	public MB_Wheel FindWheelStart(Vector3 position) {
		int n;							// index wheel[i]
		int o;							// index wheel[min]
		float min = 10000000.0f;		// distance wheel[min]
		float d;						// distance wheel[i]
		MB_Wheel[] wheels;				// wheels
		
		// find near wheel
		wheels = FindObjectsOfType(typeof(MB_Wheel)) as MB_Wheel[];
		o = 0;
		for(n = 0; n < wheels.Length; n++) {
			d = Vector3.Distance(wheels[n].transform.position, position);
			if(d < min) {
				o = n;
				min = d;
			}
		}
		
		return wheels[o];
	}

	public MB_CharacterState GetState() {
		return m_state;
	}

	public void SetState(MB_CharacterState state) {
		m_state = state;
		m_stateTime = 0.0f;
	}

	public Rigidbody GetBody() {
		return m_body;
	}

	public bool IsDead() {
		return m_dead;
	}

	public bool GetWallDisabling() {
		return m_wallDisabling;
	}

	public void SetWallDisabling(bool val) {
		m_wallDisabling = val;
	}

	public void SetBlink(bool blink) {
		m_blink = blink;
	}

	public void SetTexture() {
		Texture2D textureCharacter = m_textureLeft;

		// texture depends of contact with wall
		if(m_wall != null) {
			// wall specific
			switch(m_wall.m_type) {
			case MB_Wall.MB_WallType.MB_WallTypeSliding:
				// Below this threshold the sliding force is taken as vertical, so the facing comes
				// from the collision force instead.
				if(Mathf.Abs(m_wallForceSliding.x) > 0.1f)
					textureCharacter = m_wallForceSliding.x < 0.0f ? m_textureLeft : m_textureRight;
				else
					textureCharacter = m_wallForceCollision.x < 0.0f ? m_textureLeft : m_textureRight;
				break;
			default:
				textureCharacter = m_wallForceCollision.x < 0.0f ? m_textureLeft : m_textureRight;
				break;
			}
		}
		else {
			switch(m_state) {
			case MB_CharacterState.MB_CharacterStateOnWheel:
				textureCharacter = m_textureHead;
				break;
			default:
				textureCharacter = m_body.velocity.x < 0.0f ? m_textureLeft : m_textureRight;
				break;
			}
		}

		// set new texture
		renderer.material.SetTexture("_MainTex", textureCharacter);
		// Blink shows the sprite on odd periods only: with m_blinkPerSec 1, timer 0.5 hides it and
		// 1.5 shows it.
		if(m_blink == false || ((int)(m_blinkTimer * m_blinkPerSec) & 1) == 1)
			renderer.enabled = true;
		else
			renderer.enabled = false;
	}
	
	public void SetCharacterOnPause(bool val) {
		if(val == true) {
			// backup data and stop physics things
			m_backupVelocity = m_body.velocity;
			m_backupAngularVelocity = m_body.angularVelocity;
			m_body.velocity = m_body.angularVelocity = Vector3.zero;
		}
		else {
			// physics things
			m_body.velocity = m_backupVelocity;
			m_body.angularVelocity = m_backupAngularVelocity;
		}
	}

	public void InitiateStateOnWheel(MB_Wheel wheel) {
		// is it on fixed wheel ?
		if(wheel.CanFix() == false)
			return;

		// update data
		m_wheel = wheel;
		// compute angle
		Vector3 forceDirection = (transform.position - m_wheel.transform.position);

		forceDirection.z = 0.0f;
		forceDirection = forceDirection.normalized * m_wheel.GetRadius();
		// The angle is measured from the wheel's up axis, so it keeps the character's spot fixed
		// while the wheel rotates.
		m_wheelAngle = Quaternion.FromToRotation(forceDirection, m_wheel.transform.up).eulerAngles.z;

		// is it a correct area ?
		if(m_wheel.IsAcceptedOnWheel(m_wheelAngle) == false && IsBonusActive(MB_Bonus.MB_BonusType.MB_BonusTypeShield) < 0) {
			// no so we must lose with stop
			m_body.AddForce(-m_body.velocity * 2.0f * MB_PersistentData.m_instance.m_physicsFactor, ForceMode.Impulse);
			return;
		}

		// stop velocity
		m_body.velocity = m_body.angularVelocity = Vector3.zero;

		// compute new state
		SetState(MB_CharacterState.MB_CharacterStateOnWheel);
		// stat
		if(wheel.m_type == MB_Wheel.MB_WheelType.MB_WheelTypeStandard)
			MB_PersistentData.m_instance.m_player.m_usedWheelsStandard++;
		else if(wheel.m_type == MB_Wheel.MB_WheelType.MB_WheelTypeFragile)
			MB_PersistentData.m_instance.m_player.m_usedWheelsFragile++;
		// play sound
		MB_PersistentData.m_instance.PlaySound(m_soundOnWheel, true);
	}
	
	// get radius which we can turn
	public float GetRadiusAdd() {
		// The radius only grows with the wheel's x scale; scales below 1 are ignored, so a wheel
		// of radius 50 at scale 2 gives (50+20)*2 = 140.
		float radius = m_wheel.GetRadius() + m_radiusAdd;

		// add wheel radius
		if(m_wheel.transform.localScale.x > 1.0f) {
			radius *= m_wheel.transform.localScale.x;
		}
		return radius;
	}
	
	// compute jump force from contact
	public Vector3 GetJumpForce(Vector3 force, Vector3 norm, bool always_up) {
		// A nearly horizontal contact means a ceiling or floor: jump vertically with half the
		// stuck horizontal speed, away from the incoming x direction.
		if(Mathf.Abs(norm.x) < 0.2f) {
			// up or down
			if(norm.y < 0.0f) {
				force.x = -m_jumpStuck.x / 2.0f * (force.x >= 0.0f ? 1.0f : -1.0f);
				force.y = -m_jumpStuck.y;
			}
			else {
				force.x = -m_jumpStuck.x / 2.0f * (force.x >= 0.0f ? 1.0f : -1.0f);
				force.y = m_jumpStuck.y;
			}
		}
		else if(Mathf.Abs(norm.y) < 0.2f) {
			// right or left
			if(m_body.velocity.y >= 0.0f || always_up) {
				force.x = m_jumpStandard.x * (force.x >= 0.0f ? 1.0f : -1.0f);
				force.y = m_jumpStandard.y;
			}
			else {
				force.y = 0.0f;
				force *= 0.4f;
			}
		}
		else {
			// corner
			if(norm.y >= 0.0f) {
				force.x = m_jumpStandard.x * (norm.x >= 0.0f ? 1.0f : -1.0f);
				force.y = m_jumpStandard.y * (norm.y >= 0.0f ? 1.0f : -1.0f);
			}
			else {
				force.y = 0.0f;
				force *= 0.4f;
			}
		}
		return force;
	}
	
	// compute sliding force from contact
	public Vector3 GetSlidingForce(Vector3 force, Vector3 norm) {
		Vector3 norm_right;
		
		// find perpendicular factor
		norm_right.x = norm.y;
		norm_right.y = -norm.x;
		norm_right.z = 0.0f;

		// must be at left (corner, motion at left)
		if(norm_right.y >= 0.0f)
			norm_right = -norm_right;
		
		// normalize perpenticular factor
		norm_right.Normalize();
		
		// compute final rectified proj sliding force
		force = m_slideFactor * norm_right;
		
		// invert check the intensity for left or right
		if(Mathf.Abs(norm_right.y) <= 0.2f) {
			if(m_body.velocity.x > 0.0f)
				force *= -1.0f;
		}

		return force;
	}

	// update hold on wheel motion
	public void UpdateStateOnWheel() {
		// update position and angle
		Vector3 position = m_wheel.transform.position +
			Quaternion.AngleAxis(m_wheelAngle, -Vector3.forward) * m_wheel.transform.up * GetRadiusAdd();
		position.z = transform.position.z;
		transform.position = position;
		position = transform.position - m_wheel.transform.position;
		position.z = 0.0f;
		transform.rotation = Quaternion.FromToRotation(Vector3.up, position);
	}

	// initiate jump from wheel
	public void InitiateStateJump() {
		// find jump bonus
		int jump = IsBonusActive(MB_Bonus.MB_BonusType.MB_BonusTypeJump);

		// compute jumping direction
		m_jumpDirection = transform.position - m_wheel.transform.position;
		m_jumpDirection.z = 0.0f;
		m_jumpDirection.Normalize();
		// reset rotation
		transform.up = Vector3.up;
		// stop velocity now
		m_body.velocity = m_body.angularVelocity = Vector3.zero;
		// add force
		m_body.AddForce(m_jumpDirection * m_jumpSpeed * (jump >= 0 ? m_bonuses[jump].m_jumpFactor : 1.0f)
		                * MB_PersistentData.m_instance.m_physicsFactor, ForceMode.Impulse);
		// set new state
		SetState(MB_CharacterState.MB_CharacterStateJump);
		// stat
		if(jump >= 0)
			MB_PersistentData.m_instance.m_player.m_usedBonusSpeed++;
		// play sound
		MB_PersistentData.m_instance.PlaySound(m_soundJump, true);
	}
	
	// update motion for jumping
	public void UpdateStateJump() {
		// compute gravity
		m_body.AddForce(m_gravity * -Vector3.up * MB_PersistentData.m_instance.m_physicsFactor, ForceMode.Force);
	}
	
	// initiate fall into water
	public void InitiateStateFall(bool rotation) {
		// Releases any fixed joint so the falling body is not held by a stuck or magic wall.
		if(m_wall != null)
			m_wall.GetComponent<FixedJoint>().connectedBody = null;
		
		// strong falling speed
		m_body.AddForce(-Vector3.up * (rotation ? 100.0f : 1600.0f) * MB_PersistentData.m_instance.m_physicsFactor, ForceMode.Impulse);
		// cancel angular velocity
		m_body.angularVelocity = Vector3.zero;
		// unlock physics constraint
		m_body.constraints = RigidbodyConstraints.FreezePositionZ
			| RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
		// add angular
		m_body.AddRelativeTorque((m_body.velocity.x >= 0.0f ? -1.0f : 1.0f) * Vector3.forward * 5.0f * MB_PersistentData.m_instance.m_physicsFactor, ForceMode.Impulse);
		
		// set new state
		SetState(MB_CharacterState.MB_CharacterStateFall);
	}
	
	// update motion for falling
	public void UpdateStateFall() {
	}

	// initiate wall jump
	public void InitiateStateOnWall(MB_Wall wall, Vector3 force, Vector3 norm) {
		// Sliding, stuck and magic walls cancel the incoming velocity and keep the wall as current
		// contact; a standard wall only bounces.
		bool disable = false;
		
		// play sound
		MB_PersistentData.m_instance.PlaySound(wall.GetComponent<AudioSource>(), true);

		// wall effect
		switch(wall.m_type) {
		case MB_Wall.MB_WallType.MB_WallTypeStandard:
			m_wallForceCollision = GetJumpForce(force, norm, false);
			force = m_wallForceCollision;
			break;
		case MB_Wall.MB_WallType.MB_WallTypeSliding:
			m_wallForceSliding = GetSlidingForce(force, norm);
			m_wallForceCollision = GetJumpForce(force, norm, true);
			force = -m_body.velocity;
			disable = true;
			break;
		case MB_Wall.MB_WallType.MB_WallTypeStuck:
			m_wallForceCollision = GetJumpForce(force, norm, true);
			force = -m_body.velocity;
			wall.GetComponent<FixedJoint>().connectedBody = m_body;
			disable = true;
			break;
		case MB_Wall.MB_WallType.MB_WallTypeMagic:
			m_wallForceCollision = GetJumpForce(force, norm, true);
			// bypass : bounce off at once when we have a shield
			if(IsBonusActive(MB_Bonus.MB_BonusType.MB_BonusTypeShield) >= 0) {
				force = m_wallForceCollision;
			}
			else {
				force = -m_body.velocity;
				wall.GetComponent<FixedJoint>().connectedBody = m_body;
				disable = true;
			}
			break;
		}
		
		if(disable) {
			m_wall = wall;
			m_wallTimer = 0.0f;
		}
		
		// A zero force adds no impulse.
		if(force != Vector3.zero)
			m_body.AddForce(force * MB_PersistentData.m_instance.m_physicsFactor, ForceMode.Impulse);
	}

	// find if bonus type is in cache
	public int IsBonusActive(MB_Bonus.MB_BonusType type) {
		// check
		for(int i = 0; i < m_bonuses.Count; i++) {
			if(m_bonuses[i].m_type == type)
				return i;
		}
		return -1;
	}

	// display particles over player
	public bool UpdateBonusDisplay(MB_Bonus.MB_BonusType type) {
		int n = IsBonusActive(type);

		if(n >= 0) {
			m_shields[0].renderer.enabled = true;
			m_shields[0].renderer.material.SetTexture("_MainTex", m_bonuses[n].m_anim01);
			m_shields[1].renderer.enabled = true;
			m_shields[1].renderer.material.SetTexture("_MainTex", m_bonuses[n].m_anim02);
			MB_Animation anim = m_shields[1].GetComponent<MB_Animation>();
			// wait shield's animation manages his display
			if(m_bonuses[n].GetTime() <= m_bonuses[n].m_timeMax - anim.GetLoopTime())
				anim.m_fixedFrame = 0;
			else
				anim.m_fixedFrame = (int)(m_bonuses[n].GetTime() - (m_bonuses[n].m_timeMax - anim.GetLoopTime()));
			return true;
		}
		else {
			m_shields[0].renderer.enabled = false;
			m_shields[1].renderer.enabled = false;
		}
		return false;
	}
	
	// manage bonuses and display
	public void UpdateBonuses() {
		// The ad bonus state is sampled before and after expiry so the ad is shown only on the
		// frame it expires.
		bool pubBefore = IsBonusActive(MB_Bonus.MB_BonusType.MB_BonusTypePub) >= 0;
		bool pubAfter;
		// update bonuses
		for(int i = m_bonuses.Count - 1; i >= 0; i--) {
			if(m_bonuses[i].UpdateMe() == true) {
				m_bonuses.Remove(m_bonuses[i]);
			}
		}
		pubAfter = IsBonusActive(MB_Bonus.MB_BonusType.MB_BonusTypePub) >= 0;
		if(pubBefore == true && pubAfter == false)
			MB_PersistentData.m_instance.GetTapJoy().DisplayAd();
		
		// display shield bonus active
		if(UpdateBonusDisplay(MB_Bonus.MB_BonusType.MB_BonusTypeShield) == false)
			if(UpdateBonusDisplay(MB_Bonus.MB_BonusType.MB_BonusTypeJump) == false)
				UpdateBonusDisplay(MB_Bonus.MB_BonusType.MB_BonusTypeTime);
	}
	
	public bool ButtonDown(bool limit) {
		// The touch area excludes the HUD band at the top; the touch y is flipped to match the GUI
		// rectangle's top-left origin.
		Rect r = Utility_Misc.UpdateDimension(new Rect(0.0f, m_game.GetHud().m_backgroundUpLeft.m_position.height, Utility_Misc.m_screenRect.width, Utility_Misc.m_screenRect.height));
		if(Input.GetMouseButtonDown(0) && Input.touchCount > 0) {
			if(r.Contains(new Vector2(Input.touches[0].position.x, Screen.height - Input.touches[0].position.y))) {
				if(limit == false || m_game.GetState() == MB_Game.MB_GameState.MB_GameStateMove)
					return true;
			}
		}
		return false;
	}

	// manage wall influence
	public void ManageWallInfluence() {
		Vector3 force = Vector3.zero;
		
		// update timer
		m_wallTimer += Time.fixedDeltaTime;
		
		// stop disabling ?
		if(m_wallDisabling && m_wallTimer >= 0.25f) {
			m_wall = null;
			m_wallDisabling = false;
		}
		
		// checking wall
		// something close
		if(m_wall != null) {
			// disable current wall influence ?
			if(m_wallDisabling == false) {
				// wall specific
				switch(m_wall.m_type) {
				case MB_Wall.MB_WallType.MB_WallTypeSliding:
					// sliding : we can press fire to detach
					if(ButtonDown(true)) {
						// reject sliding force
						force = -m_body.velocity + m_wallForceCollision;
						m_wallDisabling = true;
						m_wallTimer = 0.0f;
					}
					else
						force = -m_body.velocity + m_wallForceSliding;
					break;
				case MB_Wall.MB_WallType.MB_WallTypeStuck:
					// stuck : we can press fire to detach
					if(ButtonDown(true)) {
						// disable joint
						m_wall.GetComponent<FixedJoint>().connectedBody = null;
						// apply impulse
						force = m_wallForceCollision;
						m_wallDisabling = true;
						m_wallTimer = 0.0f;
						
						// play sound
						MB_PersistentData.m_instance.PlaySound(m_wall.GetComponent<AudioSource>(), true);
					}
					break;
				case MB_Wall.MB_WallType.MB_WallTypeMagic:
					// magic : seems to stuck for a little
					if(m_wallTimer >= m_wall.m_timerDisabled) {
						// disable joint
						m_wall.GetComponent<FixedJoint>().connectedBody = null;
						// apply impulse
						force = m_wallForceCollision;
						m_wallDisabling = true;
						m_wallTimer = 0.0f;
					}
					break;
				}

				m_body.AddForce(force * MB_PersistentData.m_instance.m_physicsFactor, ForceMode.Impulse);
			}
		}
		else
			m_wallTimer = 0.0f;
	}

	// update motion
	void FixedUpdate()
	{
		if(m_game.IsPlaying()) {
			switch(m_state) {
			case MB_CharacterState.MB_CharacterStateOnWheel:
				// nothing to do in physics
				break;
			case MB_CharacterState.MB_CharacterStateJump:
				UpdateStateJump();
				break;
			case MB_CharacterState.MB_CharacterStateFall:
				UpdateStateFall();
				break;
			}
			
			ManageWallInfluence();
		}
	}

	// display motion
	void Update()
	{
		// Bonuses and the wheel also update before and during the start state, not only while
		// playing.
		if(m_game.IsPlaying() || m_game.GetState() <= MB_Game.MB_GameState.MB_GameStateStart)
		{
			// update state time
			m_stateTime += Time.deltaTime;
			
			// update bonuses
			UpdateBonuses();
	
			switch(m_state) {
			case MB_CharacterState.MB_CharacterStateOnWheel:
				if(m_wheel != null) {
					// update state of character
					UpdateStateOnWheel();
					// update state of jumping
					if(m_wheel.CanJump() && ButtonDown(true))
						InitiateStateJump();

					// goodbye if wheel excedes limit of angle
					if(m_wheel.CanFix() == false || (m_wheel.IsAcceptedOnWheel(m_wheelAngle) == false && IsBonusActive(MB_Bonus.MB_BonusType.MB_BonusTypeShield) < 0)) {
						InitiateStateJump();
					}
				}
				break;
			case MB_CharacterState.MB_CharacterStateJump:
				break;
			case MB_CharacterState.MB_CharacterStateFall:
				break;
			}
			
			// move camera to character motion
			Transform t = Camera.mainCamera.transform;
			// The camera only follows vertically.
			t.position += new Vector3(0.0f, transform.position.y - Camera.mainCamera.transform.position.y, 0.0f);
			
			// bonus effect
			if(m_blink) {
				m_blinkTimer += Time.deltaTime;
				if(m_blinkTimer >= m_blinkTimerMax) {
					m_blinkTimer = 0.0f;
					m_blink = false;
				}
			}
			else
				m_blinkTimer = 0.0f;
		}
		
		SetTexture();
	}
	
    void OnTriggerEnter(Collider other)
    {
		// ignore begin
		if(m_game.GetState() == MB_Game.MB_GameState.MB_GameStatePreStart)
			return;

		if(m_dead == true)
			return;

		// test if it is a wheel
		MB_Wheel wheel = other.gameObject.GetComponent<MB_Wheel>();
		// test if it is a star
		MB_Star star = other.gameObject.GetComponent<MB_Star>();
		// test if it is a bonus
		MB_Bonus bonus = other.gameObject.GetComponent<MB_Bonus>();
		// test if it is a water
		MB_Water water = other.gameObject.GetComponent<MB_Water>();

		if(water != null) {
			// mark character as fallen
			m_dead = true;
			MB_PersistentData.m_instance.m_playingData.m_win = false;
			// set new state
			m_game.SetState(MB_Game.MB_GameState.MB_GameStateEnd);
			// set falling speed
			InitiateStateFall(true);
			// play sound
			MB_PersistentData.m_instance.PlaySound(water.GetComponent<AudioSource>(), true);
		}
		else if(wheel != null) {
			InitiateStateOnWheel(wheel);
		}
		else if(star != null) {
			// disable star
			star.gameObject.active = false;
			// update data
			MB_PersistentData.m_instance.m_playingData.m_stars++;
			// play sound
			MB_PersistentData.m_instance.PlaySound(star.GetComponent<AudioSource>(), true);
		}
		else if(bonus != null) {
			// is it a valid bonus ?
			if(bonus.renderer.enabled == false)
				return;

			// change pub's bonus state
			if(IsBonusActive(MB_Bonus.MB_BonusType.MB_BonusTypePub) < 0 && bonus.m_type == MB_Bonus.MB_BonusType.MB_BonusTypePub)
				MB_PersistentData.m_instance.GetTapJoy().CloseAd();
			
			// update data bonus
			List<MB_PersistentData.MB_ShopItem> shopItems = MB_PersistentData.m_instance.GetShopItems(MB_PersistentData.MB_ShopItemType.MB_TypeBonus);
			// The shop list is indexed by the bonus enum value, so its order must match
			// MB_BonusType; a bonus is used only when one is owned.
			if(shopItems[(int)bonus.m_type].m_owned > 0) {
				shopItems[(int)bonus.m_type].m_owned--;
				// add bonus to cache
				m_bonuses.Add(bonus);
				// play sound
				MB_PersistentData.m_instance.PlaySound(bonus.GetComponent<AudioSource>(), true);
				// disable bonus
				bonus.gameObject.SetActiveRecursively(false);
			
				// stat
				switch(bonus.m_type) {
				case MB_Bonus.MB_BonusType.MB_BonusTypeTime:
					MB_PersistentData.m_instance.m_player.m_usedBonusTime++;
					break;
				case MB_Bonus.MB_BonusType.MB_BonusTypeShield:
					MB_PersistentData.m_instance.m_player.m_usedBonusShield++;
					break;
				}
			}
		}
	}

    void OnCollisionEnter(Collision other)
    {
		if(m_dead == true)
			return;
		// Wall hits are ignored while on a wheel and before play starts.
		if(m_state == MB_CharacterState.MB_CharacterStateOnWheel || m_game.GetState() <= MB_Game.MB_GameState.MB_GameStatePreStart)
			return;

		// test if it is a wall
		MB_Wall wall = other.gameObject.GetComponent<MB_Wall>();
		if(wall != null) {
			// wall management
			if(m_wall == null) {
				// compute influence
				InitiateStateOnWall(wall, other.impactForceSum, other.contacts[0].normal);
			}
			else {
				// sliding : bad thing we returns from inside to outside wall with the same force ?
				if(m_wall.m_type == MB_Wall.MB_WallType.MB_WallTypeSliding) {
					// push to other side
					m_wallForceSliding.x = -m_wallForceSliding.x;
					m_wallForceCollision.x = -m_wallForceCollision.x;
				}
			}
		}
	}
}
