/*
 * Runs the player's drag-to-shoot bow. A mouse press that lands on no UI_Button spawns the
 * equipped arrow type under the drag point and takes one from its count. Holding the button
 * re-aims the head and updates the pull strength, the on-screen knobs and a three-dot flight
 * preview. Releasing fires the arrow or, on a weak pull, refunds and destroys it. Start loads the
 * per-level arrow counts before setting up the ammo buttons, and Update gates all input on the
 * pause flag, game_over and CheckQuiver.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Player : MonoBehaviour 
{
	/// <summary>
	/// Screen positions with z forced to 10: mouse_ini is where the press began, and mouse_pos is
	/// reused as the drag offset from it while aiming.
	/// </summary>
	Vector3 mouse_ini, mouse_pos;
	Vector3 object_pos;
	Transform target, drag;
	Transform ins_arrow;
	Transform angle_tx;
	float angle;
	float tx_angle;
	float time_last_arrow;
	/// <summary>
	/// Drag distance in screen pixels that counts as a full pull; longer drags are clamped to it.
	/// </summary>
	float max_dis = 250;
	float cur_dis;
	/// <summary>
	/// Pull fraction from 0 to 1; it drives the colors, the pull animation frame, the drag point
	/// offset and whether a release fires.
	/// </summary>
	float perc;
	float delayShot;
	/// <summary>
	/// Seconds since load, used by Update to keep reapplying the character skin for about the first
	/// 0.1 s.
	/// </summary>
	float delayScreen;
	Text ui_normal;
	Text ui_fire;
	Text ui_ice;
	Text ui_void;
	bool b_flip;
	Animator anim;
	public Transform normal_arrow;
	public Transform fire_arrow;
	public Transform ice_arrow;
	public Transform void_arrow;
	GameControl game_controller;
	GameObject knob1;
	GameObject knob2;
	GameObject line;
	/// <summary>
	/// The three dots named Knob1 to Knob3 that trace the expected flight path.
	/// </summary>
	GameObject [] help_points;
	Gradient knob_colors;
	Transform head;

	public bool game_over;
	public bool watched_ads;
	public bool played;
	/// <summary>
	/// One of "normal", "fire", "ice" or "void"; it picks the prefab and counter that LoadArrow and
	/// ShotArrow use.
	/// </summary>
	public string equiped_arrow;
	/// <summary>
	/// Remaining arrows per type. The s_ flags below mark which types had any arrows at level
	/// start, t_arrow is the starting total, and CheckQuiver recomputes u_arrow as the current
	/// total.
	/// </summary>
	public int c_normal;
	public int c_fire;
	public int c_ice;
	public int c_void;
	public int t_arrow;
	public int u_arrow;
	public bool s_fire;
	public bool s_ice;
	public bool s_void;
	public bool s_normal;

	void Start()
	{
		// Reset before CheckQuiver first reads it, because the level only fails when this and all
		// counts are zero.
		Arrow.arrows = 0;
        print("Arrows: " + Arrow.arrows);
        // LoadQuiver must run first, because UnlockAmmo reads the s_ flags it sets.
        LoadQuiver ();
		UnlockAmmo ();
        game_over = false;
		target = transform;
		watched_ads = false;
		head = transform.Find ("Head");
		drag = head.Find ("DragPoint").transform;
		anim = head.Find ("HeadSprite").GetComponent<Animator>();
		ui_normal = GameObject.Find ("Normal_Arrow_Count").GetComponent<Text> ();
		ui_fire = GameObject.Find ("Fire_Arrow_Count").GetComponent<Text> ();
		ui_ice = GameObject.Find ("Ice_Arrow_Count").GetComponent<Text> ();
		ui_void = GameObject.Find ("Void_Arrow_Count").GetComponent<Text> ();
        game_controller = GameObject.Find ("GameController").GetComponent<GameControl> ();
		game_controller.DestroyKnobs ();
        knob1 = GameObject.Find("Circle");
        knob2 = GameObject.Find("KnobCircle");
        angle_tx = GameObject.Find ("Angle").transform;

        // Facing is read once here; b_flip then mirrors the arrow sprite, its offset, the angle
        // limits and the sign of the shot speed.
        b_flip = head.Find ("HeadSprite").GetComponent<SpriteRenderer> ().flipX;
		played = false;
        delayShot = 1.0f;
		SelectCharacter ();

		help_points = new GameObject[3];
		for (int i = 0; i < help_points.Length; i++) {
			string name = "Knob" + (i + 1);
			help_points[i] = GameObject.Find(name);
		}

		// Pull color ramp: grey at no pull, blue at half and pink at full, all at 30% alpha.
		knob_colors = new Gradient ();
		knob_colors.SetKeys(new GradientColorKey[] {
				new GradientColorKey(new Color32(165, 165, 165, 255), 0.00f),
				new GradientColorKey(new Color32(0, 0, 255, 255), 0.50f),
				new GradientColorKey(new Color32(255, 0, 165, 255), 1.00f)},
			new GradientAlphaKey[] {
				new GradientAlphaKey(0.30f, 0f),
				new GradientAlphaKey(0.30f, 1f)}
		);

		// The aiming UI stays hidden until LoadArrow spawns an arrow.
		knob1.GetComponent<Image> ().enabled = false;
		knob2.GetComponent<Image> ().enabled = false;
		angle_tx.gameObject.GetComponent<Text> ().enabled = false;
		foreach (GameObject obj in help_points) {
			obj.GetComponent<Image> ().enabled = false;
		}
	}

	void Update()
	{		
		if (delayScreen < 0.1f) {
			delayScreen += Time.deltaTime;
			SelectCharacter ();
		}
		// Because of short-circuit order, CheckQuiver is no longer called once game_over is set,
		// so the failure menu opens only once.
		if (!GameControl.paused && !game_over && CheckQuiver ()) {
			ArrowCount ();
			if (Input.GetMouseButtonDown (0)) {
				if (CheckRay ()) {
					game_controller.PlayAudio ("puxada arco");	
					LoadArrow ();
				}
			}
			if (ins_arrow != null) {
				// On the release frame GetMouseButton is false, so only ShotArrow runs.
				if (Input.GetMouseButtonUp (0)) {
					ShotArrow ();
				}
				if (Input.GetMouseButton (0)) {
					DragAndAimArrow ();
				}
			}
		}
	}

	public void SelectCharacter(){
		// Skins are indexed 0 to 4 by Data.control.equipped; any other value leaves the sprites
		// and animation unchanged.
		if (Data.control.equipped == 0) {
			PlayAnimation ("Idle", 0.99f);
			GameObject.Find ("HeadSprite").GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Sprites\\Player\\Red\\cima13");
			GameObject.Find ("Body").GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Sprites\\Player\\Red\\corpo");
		} else if (Data.control.equipped == 1) {
			PlayAnimation ("IdleBlueHood", 0.99f);
			GameObject.Find ("HeadSprite").GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Sprites\\Player\\Blue hood\\cima13");
			GameObject.Find ("Body").GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Sprites\\Player\\Blue hood\\corpo");
		} else if (Data.control.equipped == 2) {
			PlayAnimation ("IdleElf", 0.99f);
			GameObject.Find ("HeadSprite").GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Sprites\\Player\\Elf\\cima13");
			GameObject.Find ("Body").GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Sprites\\Player\\Elf\\corpo");
		} else if (Data.control.equipped == 3) {
			PlayAnimation ("IdleKnight", 0.99f);
			GameObject.Find ("HeadSprite").GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Sprites\\Player\\Knight\\cima13");
			GameObject.Find ("Body").GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Sprites\\Player\\Knight\\corpo");
		} else if (Data.control.equipped == 4) {
			PlayAnimation ("IdleNinja", 0.99f);
			GameObject.Find ("HeadSprite").GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Sprites\\Player\\Ninja\\cima13");
			GameObject.Find ("Body").GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Sprites\\Player\\Ninja\\corpo");
		}
	}

	bool CheckRay(){
		// Projects the cursor into the world at depth 10, and a zero-direction raycast tests just
		// that point, so a press over a collider tagged UI_Button does not start a draw.
		Vector2 mousePos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,Input.mousePosition.y, 10.0f));
		RaycastHit2D hit = Physics2D.Raycast(mousePos, Vector2.zero, Mathf.Infinity);
		if(hit){
			if(hit.transform.tag == "UI_Button")
				return false;
		}
		return true;
	}

    void LoadArrow()
    {
        mouse_ini = Input.mousePosition;
        mouse_ini.z = 10.0f;
        // No pull until the arrow is aimed, so a release in the same frame cancels the shot.
        perc = 0;
		switch (equiped_arrow){
		case "normal":
			if (c_normal > 0) {
				ins_arrow = Instantiate (normal_arrow, drag);
				// With infinity_arrows set, the count never drops, and a canceled shot adds none
				// back in ShotArrow.
				if (!(Data.control.infinity_arrows))
					c_normal--;
			}
			break;
		case "fire":
			if (c_fire > 0) {
				ins_arrow = Instantiate (fire_arrow, drag);
				if (!(Data.control.infinity_arrows))
					c_fire--;
			}
			break;
		case "ice":
			if (c_ice > 0) {
				ins_arrow = Instantiate (ice_arrow, drag);
				if (!(Data.control.infinity_arrows))
					c_ice--;
			}
			break;
		case "void":
			if (c_void> 0) {
				ins_arrow = Instantiate (void_arrow, drag);
				if (!(Data.control.infinity_arrows))
					c_void--;
			}
			break;
		}
			
		// If the equipped type had no arrows left, no case assigned ins_arrow, so the aiming UI
		// stays hidden and Update skips the drag and release handling.
		if (ins_arrow != null) {
			knob1.GetComponent<Image> ().enabled = true;
			knob2.GetComponent<Image> ().enabled = true;
			angle_tx.gameObject.GetComponent<Text> ().enabled = true;
			foreach (GameObject obj in help_points) {
				obj.GetComponent<Image> ().enabled = true;
			}

            knob1.transform.position = mouse_ini;
            knob2.transform.position = mouse_ini;
			angle_tx.position = knob1.transform.position;
			ins_arrow.GetComponent<SpriteRenderer>().flipX = b_flip;
			// Seats the arrow 0.37 to the side of the drag point that matches the facing.
			ins_arrow.localPosition = (b_flip ? new Vector3(-0.37f,-0.01f,0.0f) : new Vector3(0.37f,-0.01f,0.0f) );
		}
	}

	void DragAndAimArrow()
	{
        mouse_pos = Input.mousePosition;
        mouse_pos.z = 10.0f;
		knob2.transform.position = mouse_pos;
		knob2.GetComponent<Image> ().color = knob_colors.Evaluate (perc);
        // Distance is measured on screen before mouse_pos is turned into an offset from the press
        // point just below.
        cur_dis = Vector2.Distance(mouse_pos, mouse_ini);
        object_pos = Camera.main.WorldToScreenPoint(target.position);
		mouse_pos.x = mouse_pos.x - mouse_ini.x;
		mouse_pos.y = mouse_pos.y - mouse_ini.y;
		if (b_flip) {
			angle = CalculateAngleFlipped ();
			tx_angle = angle * -1.0f;
		} else {
			angle = CalculateAngleNormal ();
			tx_angle = angle;
		}
		head.transform.rotation = Quaternion.Euler (new Vector3(0.0f,0.0f,angle));
        if (cur_dis > max_dis)
		{
            cur_dis = max_dis;
		}
        // Example: a 125 px drag gives 125*100/250/100 = 0.5, shown as "50"; a 300 px drag clamps
        // to 250, giving 1 and "100".
        perc = cur_dis * 100.0f / max_dis / 100.0f;
		angle_tx.GetComponent<Text> ().text = Mathf.CeilToInt (perc * 100.0f).ToString ();
		angle_tx.GetComponent<Text> ().color = knob_colors.Evaluate (perc);
		// Capped at 0.99 after the label is set, so the label can read 100 while the scale, color
		// and pull frame use 0.99, like the idle poses.
		if (perc == 1){
			perc = 0.99f;
		}
        knob1.transform.localScale = new Vector3(perc / 1.5f, perc / 1.5f, perc / 1.5f);
		knob1.GetComponent<Image> ().color = knob_colors.Evaluate (perc);
		if (Data.control.equipped == 0) {
			PlayAnimation ("Pull", perc);
		} else if (Data.control.equipped == 1) {
			PlayAnimation ("PullBlueHood", perc);
		} else if (Data.control.equipped == 2) {
			PlayAnimation ("PullElf", perc);
		} else if (Data.control.equipped == 3) {
			PlayAnimation ("PullKnight", perc);
		} else if (Data.control.equipped == 4) {
			PlayAnimation ("PullNinja", perc);
		}
		// Moves the drag point, and the arrow parented to it, back by 0.04 per tenth of pull from
		// a start of ±0.2. At perc 0.5 there are 5 steps, so 0.2 becomes 0.0 when facing right; at
		// 0.99 it reaches -0.2, or +0.2 when flipped.
		if (drag != null) {
			float offset = b_flip ? -0.2f : 0.2f;
			for (int i = 0; i < Mathf.RoundToInt (perc * 10.0f); i++) {
				if (b_flip) {
					offset += 0.04f;
				} else {
					offset -= 0.04f;
				}
			}
			drag.localPosition = new Vector3 (offset, drag.localPosition.y, drag.localPosition.z);
		}
		// This is the same signed speed that ShotArrow passes to Arrow.Shot, so the dots preview
		// that launch.
		float x = (b_flip ? cur_dis * -3 : cur_dis * 3);
		for (int i = 0; i < help_points.Length; i++) {
			// With three dots, frac is 0.05, 0.1 and 0.15. Each dot sits at the arrow position
			// plus right * frac * x * 0.0198 plus half of gravity * frac², a projectile curve, and
			// is then converted to screen space for the UI.
			float frac = (float)(i + 1) / (help_points.Length - 1);
			frac *= 0.1f;
			help_points [i].transform.position = Camera.main.WorldToScreenPoint
				(ins_arrow.position + 
					ins_arrow.transform.right * frac * x * 0.0198f +
					(Vector3) Physics2D.gravity * frac * frac * 0.5f
				);
			help_points [i].GetComponent<Image> ().color = knob_colors.Evaluate (perc);
		}

	}

	float CalculateAngleNormal(){
		// Negates the drag vector so the aim points opposite the pull. Dragging by (-100,-100)
		// gives atan2(100,100) = 45°. The result is clamped to -40..75 and is also stored in
		// angle.
		angle = Mathf.Atan2(mouse_pos.y * -1.0f, mouse_pos.x * -1.0f) * Mathf.Rad2Deg;
		if (angle > 75.0f) {
			angle = 75.0f;
		}
		if (angle < -40.0f) {
			angle = -40.0f;
		}
		return angle;
	}

	float CalculateAngleFlipped(){
		// When flipped, the drag vector is used as it is and the limits mirror to -75..40.
		angle = Mathf.Atan2(mouse_pos.y * 1.0f, mouse_pos.x * 1.0f) * Mathf.Rad2Deg;
		if (angle > 40.0f) {
			angle = 40.0f;
		}
		if (angle < -75.0f) {
			angle = -75.0f;
		}
		return angle;
	}

	public void ShotArrow()
	{
		// Nothing is loaded, for example when the press hit a UI button or the equipped type was
		// empty.
		if (ins_arrow == null) {
			return;
		}
		knob1.GetComponent<Image> ().enabled = false;
		knob2.GetComponent<Image> ().enabled = false;
		angle_tx.gameObject.GetComponent<Text> ().enabled = false;
		foreach (GameObject obj in help_points) {
			obj.GetComponent<Image> ().enabled = false;
		}
        // A pull of 20% or less cancels the shot: the arrow is destroyed and, unless
        // infinity_arrows is set, its count is restored.
        if (perc > 0.2){
            played = true;
            Arrow new_arrow = ins_arrow.GetComponent<Arrow>();
			new_arrow.type = equiped_arrow;
			if (b_flip) {
				new_arrow.Shot (b_flip, cur_dis * -3);
			} else {
				new_arrow.Shot (b_flip, cur_dis * 3);
			}
            // Reparented to the level so it no longer follows the drag point and head.
            ins_arrow.SetParent (GameControl.instance.getLevel ());
            ins_arrow = null;
			// c_void starts as the level's void arrows plus phantomArrows, so the level's arrows
			// are spent first. With 2 level arrows and 1 phantom, c_void goes from 3 to 2, 1 and
			// 0, and only the last shot (0 < 1) spends and saves a phantom arrow.
			if (new_arrow.type == "void" && c_void < Data.control.phantomArrows) {
				Data.control.phantomArrows--;
				Data.control.Save ();
			}
            game_controller.PlayAudio("soltando flecha");
        }
		else
		{
			if (!(Data.control.infinity_arrows))
			switch (equiped_arrow) {
			case "normal":
				c_normal++;
				break;
			case "fire":
				c_fire++;
				break;
			case "ice":
				c_ice++;
				break;
			case "void":
				c_void++;
				break;
			}
			Destroy(ins_arrow.gameObject);
		}
		ins_arrow = null;
				
		// Returns to the skin's idle pose whether the shot fired or was canceled.
		if (Data.control.equipped == 0) {
			PlayAnimation ("Idle", 0.99f);
		} else if (Data.control.equipped == 1) {
			PlayAnimation ("IdleBlueHood", 0.99f);
		} else if (Data.control.equipped == 2) {
			PlayAnimation ("IdleElf", 0.99f);
		} else if (Data.control.equipped == 3) {
			PlayAnimation ("IdleKnight", 0.99f);
		} else if (Data.control.equipped == 4) {
			PlayAnimation ("IdleNinja", 0.99f);
		}
    }

	public void ArrowCount(){
		if (ui_normal != null) {
			// Types that had no arrows at level start show no number.
			ui_normal.text = s_normal ? c_normal.ToString () : string.Empty;
		}
		if (ui_fire != null) {
			ui_fire.text = s_fire ? c_fire.ToString () : string.Empty;
		}
		if (ui_ice != null) {
			ui_ice.text = s_ice ? c_ice.ToString () : string.Empty;
		}
		if (ui_void != null) {
			ui_void.text = s_void ? c_void.ToString () : string.Empty;
		}
	}

    bool CheckQuiver(){
		// The failure menu opens once more than one second has accumulated while no arrows remain,
		// none is drawn and Arrow.arrows is zero; otherwise game_over is cleared every frame.
		u_arrow = c_normal + c_fire + c_ice + c_void;
        if (u_arrow == 0 && ins_arrow == null && Arrow.arrows == 0){
            time_last_arrow += Time.deltaTime;
            if (time_last_arrow > 1){
                game_controller.OpenFailureMenu();
                game_over = true;
                time_last_arrow = 0;
                return false;
            }
        }
        game_over = false;
        return true;
    }

	void PlayAnimation(string name, float cur_frame){
		// Jumps to a normalized time in the state on any layer and freezes the Animator there, so
		// each pose is a still frame chosen by the caller.
		anim.Play (name, -1, cur_frame);
		anim.speed = 0.0f;
	}

	void LoadQuiver(){
		s_fire = false;
		s_ice = false;
		s_void = false;
		s_normal = false;
		c_normal = 0;
		c_fire = 0;
		c_ice = 0;
		c_void = 0;
		equiped_arrow = "normal";
		// GameControl.level is 1-based here, and the void count also includes the saved
		// phantomArrows.
		c_normal = Data.control.level_info [GameControl.level-1].normal_arrows;
		c_fire = Data.control.level_info [GameControl.level-1].fire_arrows;
		c_void = Data.control.level_info [GameControl.level-1].void_arrows;
		c_void += Data.control.phantomArrows;
		if (c_void > 0)
			s_void = true;
		if (c_fire > 0)
			s_fire = true;	
		if (c_ice > 0)
			s_ice = true;	
		if (c_normal > 0)
			s_normal = true;
		t_arrow = c_normal + c_fire + c_ice + c_void;
	}

	void UnlockAmmo(){
		// Buttons for types with no starting arrows get the locked sprite and cannot be pressed.
		Sprite locked = Resources.Load<Sprite> ("Sprites\\UI\\flecha bloqueada");
		GameObject fire = GameObject.Find ("fire");
		GameObject ice = GameObject.Find ("ice");
		GameObject phantom = GameObject.Find ("void");
		GameObject normal = GameObject.Find ("normal");
		if (s_normal) {
			normal.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Sprites\\UI\\flecha normal botão");
			normal.GetComponent<Button> ().interactable = true;
		} else {
			normal.GetComponent<Image> ().sprite = locked;
			normal.GetComponent<Button> ().interactable = false;
		}
		if (s_fire) {
			fire.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Sprites\\UI\\flecha fogo botão");
			fire.GetComponent<Button> ().interactable = true;
		} else {
			fire.GetComponent<Image> ().sprite = locked;
			fire.GetComponent<Button> ().interactable = false;
		}
		if (s_ice) {
			ice.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Sprites\\UI\\flecha gelo botão");
			ice.GetComponent<Button> ().interactable = true;
		} else {
			ice.GetComponent<Image> ().sprite = locked;
			ice.GetComponent<Button> ().interactable = false;
		}
		if (s_void) {
			phantom.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Sprites\\UI\\flecha shadow botão (vou melhorar)");
			phantom.GetComponent<Button> ().interactable = true;
		} else {
			phantom.GetComponent<Image> ().sprite = locked;
			phantom.GetComponent<Button> ().interactable = false;
		}
		// Equips the first available type, in the order normal, fire, ice, void, through
		// GameControl.
		if (s_normal) { GameControl.instance.SetEquipedArrow ("normal"); }
		else if (s_fire) { GameControl.instance.SetEquipedArrow ("fire"); }
		else if (s_ice) { GameControl.instance.SetEquipedArrow ("ice"); }
		else if (s_void) { GameControl.instance.SetEquipedArrow ("void"); }
	}

	GameObject CreateKnob(){
		GameObject knob = new GameObject ();
		knob.name = "ClickKnob";
		knob.tag = "ClickKnob";
		knob.transform.localScale = new Vector3 (0.1f, 0.1f, 0.1f);
		knob.AddComponent<SpriteRenderer> ();
		knob.transform.position = Camera.main.ScreenToWorldPoint (mouse_ini);
		SpriteRenderer tex = knob.GetComponent<SpriteRenderer> ();
		tex.sprite = Resources.Load<Sprite> ("Sprites\\UI\\Circle");
		tex.color = new Color32 (165, 165, 165, 255);
		return knob;	
	}

	public void SetInformation(float posX, float posY, float velX, float velY, float rotZ) {
		transform.position = new Vector3(posX, posY, 0.0f);
		transform.rotation = Quaternion.Euler(0.0f, 0.0f, rotZ);
	}
}
