// The engine's part of loading the scenes "Bridge", "Title" and "S01": it makes in code the
// objects the scripts find or are handed, sets their public fields and wires the UI buttons, as
// the scene files would. Art is a blank placeholder.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>
	/// Program calls this before its first Engine.LoadScene, which uses the names given here.
	/// </summary>
	public static void Register()
	{
		Engine.Register("Bridge", Bridge);
		Engine.Register("Title", Title);
		Engine.Register("S01", S01);
	}

	/// <summary>
	/// A new object sits at the world origin, and the parent setter keeps world position, so the
	/// parent is set first and the local position second; in the other order the local position
	/// would be kept as a world position.
	/// </summary>
	static GameObject Obj(string name, Transform parent, Vector3 localPosition, params Type[] types)
	{
		var g = new GameObject(name, types);
		g.transform.parent = parent;
		g.transform.localPosition = localPosition;
		return g;
	}

	/// <summary>
	/// Mono at 44100 samples a second, so the length comes back as the seconds given: 60 s gives
	/// 2,646,000 samples, and 2,646,000 / 44100 = 60.
	/// </summary>
	static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
	/// <summary>
	/// Makes count clips of one second each, named "name 0" up to "name count-1".
	/// </summary>
	static AudioClip[] Clips(string name, int count) => Enumerable.Range(0, count).Select(i => Clip(name + " " + i, 1f)).ToArray();
	/// <summary>
	/// Seven colours that run from green toward red: i = 0 gives (0, 1, 0.5), i = 3 gives about
	/// (0.43, 0.57, 0.5), and i = 6 gives about (0.86, 0.14, 0.5). Each call builds a new array.
	/// </summary>
	static Color[] Palette() => Enumerable.Range(0, 7).Select(i => new Color(i / 7f, 1f - i / 7f, 0.5f)).ToArray();

	/// <summary>
	/// The RectTransform is added before T, so GetComponent finds it. Its box is in pixels, centred
	/// on (x, y). An element with a width of 0 is never counted as under the pointer, because
	/// RectTransform.Contains needs a positive width.
	/// </summary>
	static T UI<T>(string name, Transform parent, float x, float y, float w, float h) where T : Graphic
	{
		var g = Obj(name, parent, Vector3.zero, typeof(RectTransform), typeof(T));
		var r = g.GetComponent<RectTransform>();
		r.anchoredPosition = new Vector2(x, y);
		r.sizeDelta = new Vector2(w, h);
		return g.GetComponent<T>();
	}

	static Image Button(string name, Transform parent, float x, float y, Action onClick)
	{
		// Buttons are 120 by 60, so a click counts within 60 pixels across and 30 up or down of
		// the centre.
		var image = UI<Image>(name, parent, x, y, 120, 60);
		// The lambda is needed because a System.Action does not convert to UnityAction.
		image.gameObject.AddComponent<Button>().onClick.AddListener(() => onClick());
		return image;
	}

	static CanvasGroup Group(string name, Transform parent, bool on)
	{
		// An off group is transparent, not interactable and lets raycasts through. The Buttons
		// below it report not interactable, because Selectable.IsInteractable checks every
		// CanvasGroup up the parent chain.
		var g = Obj(name, parent, Vector3.zero, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
		g.alpha = on ? 1 : 0;
		g.interactable = g.blocksRaycasts = on;
		return g;
	}

	// Seven letter cubes, each a renderer with two materials and a collider; letter 0 shows on
	// the left of a camera that looks down -z.
	static Transform[] Letters(string name, Vector3 at)
	{
		// The letters' parent is placed at "at"; the letters are positioned relative to it.
		var root = Obj(name, null, at);
		return Enumerable.Range(0, 7).Select(i =>
		{
			// x = (3 - i) * 0.3 runs from 0.9 for letter 0, through 0 for letter 3, to -0.9 for
			// letter 6. With a scale of 0.26, neighbouring cubes leave a gap of 0.04.
			var l = Obj("Letter " + i, root.transform, new Vector3((3 - i) * 0.3f, 0.5f, 0), typeof(MeshRenderer), typeof(BoxCollider));
			l.transform.localScale = new Vector3(0.26f, 0.26f, 0.26f);
			// Material 0 is the face and material 1 the edge.
			l.GetComponent<MeshRenderer>().materials = new[] { new Material("face"), new Material("edge") };
			return l.transform;
		}).ToArray();
	}

	static Camera MenuCamera(string name, Vector3 at, float depth)
	{
		var c = Obj(name, null, at, typeof(Camera)).GetComponent<Camera>();
		c.orthographic = true;
		c.depth = depth;
		// Turning by 180 degrees about y makes the camera face -z with its right along -x. The
		// depth set above decides which menu camera ScreenPoint prefers.
		c.transform.eulerAngles = new Vector3(0, 180, 0);
		return c;
	}

	static void Bridge()
	{
		// Camera, services and intro script share one object, and the MainCamera tag lets
		// Camera.main find it.
		var cam = Obj("Bridge", null, Vector3.zero, typeof(Camera));
		cam.tag = "MainCamera";
		cam.AddComponent<GameServices>();
		var bridge = cam.AddComponent<BridgeScriptNew>();
		bridge.c = cam.GetComponent<Camera>();
		// The logo and intro text start with an alpha of 0, and with a size of 0 they never catch
		// the pointer.
		bridge.img = UI<Image>("Logo", cam.transform, 640, 360, 0, 0);
		bridge.img.color = new Color(1, 1, 1, 0);
		bridge.txt = UI<Text>("Intro Text", cam.transform, 640, 360, 0, 0);
		bridge.txt.color = new Color(1, 1, 1, 0);
		bridge.fenvalia_logo = new Sprite("studio logo");
		bridge.fenvalia_color = new Color(0.9f, 0.3f, 0.1f);
		bridge.jalrilia_logo = new Sprite("publisher logo");
		bridge.texts = new[] { "intro text 1", "intro text 2" };
		// Each scene makes its own EventSystem, which sets EventSystem.current when it is enabled.
		Obj("EventSystem", null, Vector3.zero, typeof(EventSystem));
	}

	static void Title()
	{
		// The camera sits 2 units in front of the letters, which are built at the origin, and its
		// orthographic flag lets ScreenPoint choose it.
		var c = MenuCamera("Title Camera", new Vector3(0, 1, 2), 0);
		var cam = c.gameObject;
		cam.tag = "MainCamera";
		var services = cam.AddComponent<GameServices>();
		// The three sources are assigned in creation order: music, general sounds, then sparks.
		var a = Enumerable.Range(0, 3).Select(i => cam.AddComponent<AudioSource>()).ToArray();
		var ts = cam.AddComponent<TitleScript>();
		ts.a_music = a[0]; ts.a = a[1]; ts.a_sparks = a[2];
		ts.a_music.clip = Clip("title music", 60);
		ts.p_sparks = cam.AddComponent<ParticleSystem>();
		ts.sounds = Clips("title sound", 4);
		ts.barriers = Obj("Barriers", null, Vector3.zero).transform;
		ts.letters = Letters("Letters", Vector3.zero);
		ts.side_menu = Group("Side Menu", cam.transform, false);
		// The title leaderboard button starts inside the off side menu, so it is not interactable
		// until that group is turned on; GameServices tints this same Image.
		services.leaderboard_icon = Button("Leaderboard", ts.side_menu.transform, 1200, 360, ts.Leaderboard);
		ts.sparks = Obj("Sparks", null, Vector3.zero, typeof(ParticleSystem));
		ts.text = Obj("Title Text", null, new Vector3(0, 0.2f, 0), typeof(TextMesh)).GetComponent<TextMesh>();
		ts.material = new Material("title tint");
		ts.gradient_material = new Material("gradient");

		var props = Obj("Props", null, new Vector3(0, 1, 0));
		var st = props.AddComponent<Simple_Towards>();
		st.t = props.transform;
		// Both props are children of Props, so their z values of 2000 and 2500 are measured from
		// Props at (0, 1, 0).
		st.child = Obj("Prop 1", props.transform, new Vector3(1, 0, 2000)).transform;
		st.child_2 = Obj("Prop 2", props.transform, new Vector3(-1, 0, 2500)).transform;
		st.ts = ts;

		var line = Obj("Title Line", null, new Vector3(0, 0.1f, 0), typeof(MeshFilter), typeof(MeshRenderer));
		// The title line gets eight vertices at x = -4 up to 3, all on y 0 and z 0.
		line.GetComponent<MeshFilter>().mesh.vertices = Enumerable.Range(0, 8).Select(i => new Vector3(i - 4, 0, 0)).ToArray();
		line.AddComponent<TitleLine>().mf = line.GetComponent<MeshFilter>();
		Obj("EventSystem", null, Vector3.zero, typeof(EventSystem));
	}

	static ExplodeScript Explosion(string name)
	{
		// Each explosion has its own AudioSource and ParticleSystem, wired into a and p.
		var e = Obj(name, null, Vector3.zero, typeof(AudioSource), typeof(ParticleSystem)).AddComponent<ExplodeScript>();
		e.a = e.GetComponent<AudioSource>();
		e.p = e.GetComponent<ParticleSystem>();
		return e;
	}

	static void S01()
	{
		// The chase camera's rig; the camera is tagged MainCamera.
		var rig = Obj("Camera Rig", null, new Vector3(0, 1.5f, -2.5f));
		// The camera sits at the rig's origin, so in the world it is at (0, 1.5, -2.5).
		var camObj = Obj("Main Camera", rig.transform, Vector3.zero, typeof(Camera));
		camObj.tag = "MainCamera";
		var cam = camObj.GetComponent<Camera>();
		cam.fieldOfView = 100;
		var cs = camObj.AddComponent<CameraScript>();
		cs.cam = cam;
		// Two Palette calls give two separate arrays, so changing one list of colours leaves the
		// other as it is.
		cs.topColors = Palette();
		cs.centerColors = Palette();
		cs.material = new Material("tint");
		cs.gradient_material = new Material("sky");

		// The player's car, its lane leader "Motor" and the point behind it that enemy rockets aim at.
		// The car sits just past z 5: the enemy eases toward the motor's z from behind, so it can be
		// shot while still below 5 (RocketScript) and fires once past it (Enemy).
		var player = Obj("Player", null, new Vector3(0, 0, 5.05f), typeof(ParticleSystem), typeof(AudioSource));
		var motorObj = Obj("Motor", player.transform, Vector3.zero, typeof(AudioSource));
		var body = Obj("Car Body", player.transform, Vector3.zero, typeof(MeshRenderer));
		// The player is at z 5.05, so a local z of -5.05 puts the rocket target at world z 0.
		var aim = Obj("Rocket Target", player.transform, new Vector3(0, 0, -5.05f));
		Obj("Road", player.transform, new Vector3(0, -1, 0)).AddComponent<Scroll>();
		Obj("Engine Sound", player.transform, Vector3.zero, typeof(AudioSource)).AddComponent<AudioScript>();
		Obj("Ground", null, new Vector3(0, -1, 0), typeof(MeshRenderer));
		// Horizon vertices run from x -400 to 300 in steps of 100, 1000 units ahead.
		var horizon = Obj("Horizon", null, new Vector3(0, 0, 1000), typeof(MeshFilter), typeof(MeshRenderer));
		horizon.GetComponent<MeshFilter>().mesh.vertices = Enumerable.Range(0, 8).Select(i => new Vector3(i * 100 - 400, 0, 0)).ToArray();
		horizon.AddComponent<Horz>();

		var explode = Explosion("Explode");
		var pieces = Explosion("Car Pieces");
		var trapBroke = Explosion("Trap Broken");

		// The enemy and its rocket pool with their landing marks.
		var enemy = Obj("Enemy", null, new Vector3(0, 0, -30), typeof(Rigidbody), typeof(BoxCollider), typeof(AudioSource), typeof(ParticleSystem));
		enemy.tag = "Enemy";
		enemy.GetComponent<BoxCollider>().size = new Vector3(3, 2, 4);
		var en = enemy.AddComponent<Enemy>();
		en.motor = motorObj.transform; en.t = enemy.transform; en.rb = enemy.GetComponent<Rigidbody>();
		en.a = enemy.GetComponent<AudioSource>(); en.target = aim.transform; en.enemySounds = Clips("enemy", 2);
		// Three enemy rockets are children of the enemy, so they stay inactive while it is
		// inactive. Each one and its landing mark are also switched off on their own, and they all
		// share the explosion and the rocket target.
		en.rockets = Enumerable.Range(0, 3).Select(i =>
		{
			var r = Obj("Enemy Rocket " + i, enemy.transform, Vector3.zero, typeof(Rigidbody), typeof(TrailRenderer), typeof(ParticleSystem), typeof(AudioSource));
			r.tag = "Rocket";
			var er = r.AddComponent<EnemyRocket>();
			er.target = aim.transform; er.t = r.transform; er.rb = r.GetComponent<Rigidbody>(); er.tr = r.GetComponent<TrailRenderer>();
			er.rocketSounds = Clips("enemy rocket", 2); er.explode = explode.transform;
			er.mark = Obj("Rocket Mark " + i, r.transform, Vector3.zero, typeof(Animation)).transform;
			er.mark.gameObject.SetActive(false);
			r.SetActive(false);
			return r.transform;
		}).ToArray();
		enemy.SetActive(false);

		// The timer object also carries the three music sources and the Info text added further
		// down.
		var timerObj = Obj("Timer", null, new Vector3(0, 5, 40), typeof(LineRenderer));
		var timer = timerObj.AddComponent<TimerScript>();
		var car = player.AddComponent<CarScript>();
		var motor = motorObj.AddComponent<MotorScript>();

		// The player's rocket pool.
		car.rockets = Enumerable.Range(0, 3).Select(i =>
		{
			var r = Obj("Rocket " + i, player.transform, Vector3.zero, typeof(Rigidbody), typeof(SphereCollider), typeof(TrailRenderer), typeof(ParticleSystem), typeof(AudioSource));
			r.GetComponent<SphereCollider>().radius = 1;
			var rs = r.AddComponent<RocketScript>();
			rs.target = enemy.transform; rs.explode = explode.transform; rs.t = r.transform;
			rs.rb = r.GetComponent<Rigidbody>(); rs.tr = r.GetComponent<TrailRenderer>(); rs.rocketSounds = Clips("rocket", 2);
			r.SetActive(false);
			return r.transform;
		}).ToArray();

		// Barriers: four plain ones, then the trap (4) and the side barrier (5) with their marks.
		var barrierObj = Obj("Barriers", null, new Vector3(0, 0, 1000), typeof(AudioSource));
		var bs = barrierObj.AddComponent<BarrierScript>();
		bs.motor = motorObj.transform; bs.enemy = enemy.transform; bs.a = barrierObj.GetComponent<AudioSource>(); bs.ts = timer;
		// Six barriers are made as root objects at (0, -1, 1000) and left inactive. Index 4 is the
		// trap and index 5 the side barrier, and only those two (i > 3) get a Choice child with
		// its own AudioSource.
		bs.barriers = Enumerable.Range(0, 6).Select(i =>
		{
			var b = Obj("Barrier " + i, null, new Vector3(0, -1, 1000), typeof(MeshRenderer));
			var tw = b.AddComponent<Towards>();
			tw.player = player.transform; tw.t = b.transform; tw.motor = motorObj; tw.trapBroke = trapBroke.transform;
			tw.trap = i == 4; tw.sideBarrier = i == 5;
			if (i > 3) tw.mark = Obj("Choice", b.transform, Vector3.zero, typeof(AudioSource)).transform;
			b.SetActive(false);
			return b.transform;
		}).ToArray();

		// This object named UnityAnalytics carries its own GameServices and is handed to the timer
		// below.
		var analytics = Obj("UnityAnalytics", null, Vector3.zero);
		analytics.AddComponent<GameServices>();
		var info = Obj("Info", timerObj.transform, Vector3.zero, typeof(TextMesh));
		var lens = Obj("Lens", null, new Vector3(0, 20, 1000), typeof(LensFlare));
		// The tracks last 120, 150 and 180 seconds; track_name takes their names in the same order
		// as sounds.
		var tracks = new[] { Clip("track one", 120), Clip("track two", 150), Clip("track three", 180) };
		var sources = Enumerable.Range(0, 3).Select(i => timerObj.AddComponent<AudioSource>()).ToArray();
		var hud = Obj("HUD", null, Vector3.zero);
		// The fire button's group starts off, so the button is hidden and not interactable until
		// something turns the group on.
		var fire = Group("Fire Button", hud.transform, false);
		car.rocket_img = Button("Fire", fire.transform, 1180, 100, car.Rocket);
		car.rocket_cg = fire;
		// The tutorial text has a real size of 400 by 150, so it can be clicked, and clicking it
		// calls timer.Go.
		var tut = UI<Text>("Tutorial", hud.transform, 640, 200, 400, 150);
		tut.text = "tutorial";
		tut.gameObject.AddComponent<Button>().onClick.AddListener(timer.Go);
		var fps = Obj("FPS", hud.transform, Vector3.zero).AddComponent<FPS>();
		// The FPS text has a width of 0, so it never counts as under the pointer.
		fps.text = UI<Text>("FPS Text", hud.transform, 60, 700, 0, 0);

		timer.UnityAnalytics_obj = analytics;
		timer.track_name = tracks.Select(t => t.name).ToArray();
		timer.sounds = tracks;
		timer.motor = motorObj.transform;
		timer.line = timerObj.GetComponent<LineRenderer>();
		timer.tMesh = Obj("Timer Text", timerObj.transform, Vector3.zero, typeof(TextMesh)).GetComponent<TextMesh>();
		timer.info_tm = info.GetComponent<TextMesh>();
		timer.info_t = info.transform;
		timer.lens = lens.GetComponent<LensFlare>();
		timer.lens_t = lens.transform;
		// Sources are created in this order: level music, tutorial, then a_15.
		timer.a = sources[0]; timer.a_tut = sources[1]; timer.a_15 = sources[2];
		timer.a.clip = tracks[0];
		timer.barrier_Script = bs;
		timer.cam = cam;
		timer.cam_box = rig.transform;
		timer.tut = tut;
		timer.creText = new[] { "credits 1", "credits 2", "credits 3" };
		// The chained assignment gives all four fields one shared array, so a change through one
		// field shows in all four.
		timer.one = timer.two = timer.three = timer.four = new[] { "placeholder" };
		timer.enemy = enemy;
		timer.player = player;
		timer.explode = explode.transform;
		// The fire button is the same Image as car.rocket_img.
		timer.fire_button = car.rocket_img;

		motor.tr = motorObj.transform; motor.cam_box = rig.transform; motor.a = motorObj.GetComponent<AudioSource>();
		motor.ts = timer; motor.sSounds = Clips("motor", 2);

		car.motor = motorObj.transform; car.a = player.GetComponent<AudioSource>(); car.tr = player.transform;
		car.mr = body.GetComponent<MeshRenderer>(); car.explode = explode.transform; car.car_pieces = pieces.transform;
		car.bs = bs; car.ts = timer; car.target = enemy; car.colors = Palette();
		car.p_01 = Obj("Exhaust 1", player.transform, Vector3.zero, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		car.p_02 = Obj("Exhaust 2", player.transform, Vector3.zero, typeof(ParticleSystem)).GetComponent<ParticleSystem>();

		// The crash menu: its camera, inactive until a crash, far above the road.
		var cc = MenuCamera("Crash Camera", new Vector3(0, 1000.9f, 2), 1);
		var crashSources = new[] { cc.gameObject.AddComponent<AudioSource>(), cc.gameObject.AddComponent<AudioSource>() };
		var services = cc.gameObject.AddComponent<GameServices>();
		var cr = cc.gameObject.AddComponent<Crashed>();
		cr.letters = Letters("Crash Letters", new Vector3(0, 1000, 0));
		// The renderers are listed in letter order, so rend[i] belongs to letters[i].
		cr.rend = cr.letters.Select(l => l.GetComponent<Renderer>()).ToArray();
		cr.textMesh = Obj("Crash Text", cc.transform, Vector3.zero, typeof(TextMesh)).GetComponent<TextMesh>();
		cr.textMesh_t = cr.textMesh.transform;
		cr.a = crashSources[0]; cr.a_sparks = crashSources[1];
		// This is the same AudioSource as timer.a, so the crash menu works on the level music.
		cr.music = timer.a;
		cr.sounds = Clips("menu sound", 4);
		cr.ts = timer;
		cr.timer = timerObj.transform;
		cr.sparks = Obj("Crash Sparks", cc.transform, Vector3.zero, typeof(ParticleSystem)).transform;
		cr.ps = cr.sparks.GetComponent<ParticleSystem>();
		cr.redColor = Color.red;
		cr.cg = Group("Top Menu", cc.transform, true);
		cr.cg_side = Group("Crash Side Menu", cc.transform, false);
		cr.music_cg = Group("Music Panel", cc.transform, true);
		// The music panel is created on and then given an alpha of 0, so it is invisible but still
		// interactable and still blocks raycasts.
		cr.music_cg.alpha = 0;
		timer.music_text = UI<Text>("Music Text", cr.music_cg.transform, 640, 600, 0, 0);
		timer.music_bar = UI<Image>("Music Bar", cr.music_cg.transform, 640, 580, 0, 0);
		var top = new (string name, string label, Action click)[] { ("Main_Menu", "menu", cr.Main_Menu), ("Intro", "intro", cr.Intro), ("NO_ADS", "no ads", cr.NO_ADS), ("Music", "music", cr.Music) };
		// The four top buttons sit at x = 160 + i * 240, that is 160, 400, 640 and 880, all at y
		// 690.
		cr.top_icons = top.Select((b, i) => Button(b.name, cr.cg.transform, 160 + i * 240, 690, b.click)).ToArray();
		// Each label is a child of its icon and has a size of 0, so clicks go to the icon, not the
		// label.
		cr.top_labels = cr.top_icons.Select((icon, i) => { var t = UI<Text>(icon.name + " Label", icon.transform, 0, 0, 0, 0); t.text = top[i].label; return t; }).ToArray();
		// Index 2 is the NO_ADS entry in the list above.
		cr.noads_button = cr.top_icons[2].GetComponent<Button>();
		services.leaderboard_icon = Button("Leaderboard", cr.cg_side.transform, 1200, 360, cr.Leaderboard);
		cc.gameObject.SetActive(false);
		car.crash_cam = cc.gameObject;

		// The Motor Enemy is a bare object at (0, 1, 20) holding only MotorEnemy, with motorY set
		// to match its height.
		var me = Obj("Motor Enemy", null, new Vector3(0, 1, 20)).AddComponent<MotorEnemy>();
		me.motorY = 1;
		Obj("EventSystem", null, Vector3.zero, typeof(EventSystem));
	}

	// Where the object shows on screen, through the menu camera in front (the orthographic one
	// with the highest depth), else the main camera.
	public static Vector3 ScreenPoint(string name)
	{
		// The result is null for an unknown name; Program checks Named before calling this.
		var target = Engine.Named(name);
		// Only active, enabled orthographic cameras qualify. In Title that is the Title Camera. In
		// S01 the Crash Camera qualifies only while it is active, because the chase camera is
		// perspective. In Bridge no camera qualifies.
		var menu = Engine.Objects.Select(o => o.GetComponent<Camera>()).Where(c => c != null).Where(c => c.isActiveAndEnabled && c.orthographic).OrderByDescending(c => c.depth).FirstOrDefault();
		// In the Title scene, letter 0 at (0.9, 0.5, 0) seen from (0, 1, 2) gives d = (0.9, -0.5,
		// -2). Along the camera's right, (-1, 0, 0), that is -0.9, so the letter lands left of
		// centre and 0.5 below it.
		return (menu ?? Camera.main).WorldToScreenPoint(target.transform.position);
	}
}
