// The game's three scenes, built in code for the console player (no scene files): each holds the objects,
// tags, components and references that the scripts look up or read from their public fields. Every
// texture, sound and animation clip is a blank placeholder named after the field that holds it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
	// GUI elements: name, x and y as parts of the screen, and a width and height where no script sizes
	// the element. At the sizes that the scripts give, those that can show at the same time never overlap.
	const string MenuLayout = "Start_btn .1 .1 .3 .2, Exit_btn .6 .1 .3 .2";

	const string GameLayout = "GStatus_Camera 0 .82, GStatus_Time .11 .82, GStatus_Pause .22 .82, GStatus_Level01 .33 .82, "
		+ "GStatus_Level_Sub .38 .82, GStatus_Level02 .43 .82, GStatus_Seed01 .5 .82, GStatus_Seed02 .58 .82, GStatus_Info 0 .27, "
		+ "StartGamebtn 0 0, GStatus_DropDown .5 0, PauseMenu_BackMenu .2 .4, PauseMenu_Replay .4 .4, PauseMenu_Restart .6 .4, "
		+ "Mission_Success .05 .58, Mission_Failure .45 .58, Mission_Level01 .85 .7, Mission_Level_Sub .9 .7, Mission_Level02 .95 .7, "
		+ "Mission_Score .55 .45, Mission_HScore .55 .3, Mission_ReTry .1 .05, Mission_NextLevel .4 .05, Mission_MMenu .7 .05, Stages[11] .7 .05";

	static readonly Dictionary<string, Rect> layout = new Dictionary<string, Rect>();

	public static void Build(string scene)
	{
		layout.Clear();
		switch (scene)
		{
			case "RailBall": BuildMainMenu(); break;
			case "Ball": BuildGame(); break;
			case "Stages": BuildStageSelect(); break;
			default: throw new ArgumentException("there is no scene " + scene);
		}
	}

	static void BuildMainMenu()
	{
		Place(MenuLayout);
		Make("Main Camera", new Vector3(-4.19f, 3.375f, -6), null, "MainCamera").AddComponent<Camera>();

		var ball = Make("Ball", new Vector3(-4.19f, 3.375f, 4));
		ball.AddComponent<Rigidbody>().mass = 1000;
		ball.AddComponent<Collider>();
		ball.AddComponent<RollABall>().speed = 1000;

		var menu = Make("MainMenu", Vector3.zero);
		menu.AddComponent<AudioSource>().clip = new AudioClip("click");
		var script = menu.AddComponent<MainMenu_Ball>();
		script.m_Ball = ball;
		Fill(script, true);

		Make("AdBanner", Vector3.zero).AddComponent<AdmobBanner>();
	}

	static void BuildStageSelect()
	{
		for (int i = 0; i < 15; i++)
			layout["Stages[" + i + "]"] = new Rect(.05f + .19f * (i % 5), .75f - .25f * (i / 5), i < 10 ? 0 : .125f, i < 10 ? 0 : .167f);
		Place("MainMenu_btn .75 .02");

		var select = Make("SelectStages", Vector3.zero);
		select.AddComponent<AudioSource>().clip = new AudioClip("click");
		Fill(select.AddComponent<SelectStages>(), true);
	}

	static void BuildGame()
	{
		Place(GameLayout);
		for (int i = 0; i < 10; i++)
		{
			var stage = new Rect(.05f + .19f * (i % 5), .7f - .3f * (i / 5), 0, 0);
			layout["Stages[" + i + "]"] = stage;
			for (int k = 0; k < 3; k++)
				layout["m_StarGUI[" + (i * 3 + k) + "]"] = new Rect(stage.x + .042f * k, stage.y - .08f, 0, 0);
		}
		for (int i = 0; i < 4; i++)
		{
			layout["Mission_N[" + i + "]"] = new Rect(.71f + .05f * i, .47f, 0, 0);
			layout["Mission_H[" + i + "]"] = new Rect(.71f + .05f * i, .32f, 0, 0);
		}
		for (int i = 0; i < 3; i++)
			layout["Mission_Star[" + i + "]"] = new Rect(.05f + .15f * i, .35f, 0, 0);

		var gm = Make("GM", Vector3.zero);
		gm.AddComponent<AudioSource>();
		var main = gm.AddComponent<Main_Ball>();
		Fill(main, false);

		var centre = Make("CameraCenter", Vector3.zero);
		var camera = Make("Main Camera", new Vector3(-4, 4, 0), centre.transform, "MainCamera");
		camera.transform.rotation = Quaternion.Euler(35, 90, 0);
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioSource>();

		var role = Make("MainRole", Vector3.zero);
		role.AddComponent<Rigidbody>();
		role.AddComponent<Renderer>();
		role.AddComponent<Collider>();
		var ball = Make("Ball", Vector3.zero, role.transform);
		ball.AddComponent<AudioSource>();
		ball.AddComponent<Collider>();
		var shadow = Make("BallShadow", Vector3.zero);
		var ballScript = ball.AddComponent<Ball>();
		ballScript.m_BallShadow = shadow;
		ballScript.m_CameraCenter = centre;
		Fill(ballScript, false);

		main.MainRole = role;
		main.m_Camera = camera;
		main.m_CameraCenter = centre;
		main.m_BallShadow = shadow;
		main.m_objBean = Make("Bean", Vector3.zero);
		main.m_objBean.AddComponent<Animation>().AddClip(new AnimationClip("Take 001"), "Take 001");
		main.m_objParticle = Make("Particles", Vector3.zero).AddComponent<ParticleSystem>();

		for (int i = 0; i < 3; i++)
		{
			main.m_Scene[i] = Make("Stage0" + (i + 1), new Vector3(0, 0, 50 * i));
			Make("Start_Pos", new Vector3(0, 1, 50 * i), main.m_Scene[i].transform);
			Make("End_Pos", new Vector3(40, 1, 50 * i), main.m_Scene[i].transform);
			Make("Target_Tag", new Vector3(40, 1, 50 * i), main.m_Scene[i].transform, "Target_Tag").AddComponent<Collider>();
		}
		BuildFirstStage(main.m_Scene[0].transform, role);

		var sprite = Make("Sprite", new Vector3(2, 3, 5));
		sprite.AddComponent<Renderer>();
		sprite.AddComponent<Array>().m_Camera = camera;

		var butterfly = Make("Butterfly", new Vector3(4, 3, 5));
		butterfly.AddComponent<Animation>().AddClip(new AnimationClip("fly"), "fly");
		butterfly.AddComponent<Butterfly>();

		var follower = Make("Follower", new Vector3(0, 0, -5));
		follower.transform.rotation = Quaternion.Euler(0, 45, 0);
		var follow = follower.AddComponent<FollowTransform>();
		follow.targetTransform = role.transform;
		follow.faceForward = true;

		var mirror = Make("MirrorCamera", new Vector3(0, 5, -10));
		mirror.transform.rotation = Quaternion.Euler(20, 0, 0);
		mirror.AddComponent<Camera>();
		mirror.AddComponent<ObliqueNear>().plane = Make("MirrorPlane", Vector3.zero).transform;
	}

	// The checkpoint, the flower, the movable object and a trigger for each other tag that the ball knows.
	static void BuildFirstStage(Transform stage, GameObject role)
	{
		var checkpoint = Make("CheckPoint", new Vector3(20, 1, 0), stage, "CheckPoint_Tag");
		checkpoint.AddComponent<Collider>();
		var shine = checkpoint.AddComponent<ShineLight>();
		shine.m_objLight = Make("Light", new Vector3(20, 1, 0), checkpoint.transform);
		shine.m_objLight.AddComponent<Renderer>();
		shine.m_CircleLight = Make("CircleLight", new Vector3(20, 1, 0), checkpoint.transform);
		shine.m_CircleLight.AddComponent<Renderer>().materials = new[] { new Material(), new Material() };
		Fill(shine, false);

		var flowerCube = Make("flowerCube", new Vector3(10, 1, 0), stage);
		flowerCube.AddComponent<Collider>();
		var flower = Make("flower", new Vector3(10, 1, 0), flowerCube.transform);
		var animation = flower.AddComponent<Animation>();
		animation.AddClip(new AnimationClip("fClose"), "fClose");
		animation.AddClip(new AnimationClip("fOpen"), "fOpen");
		var change = flowerCube.AddComponent<ChangeBall>();
		change.MainRole = role;
		change.flower = flower;
		change.m_FlowerType = 2;
		Fill(change, false);

		int n = 0;
		foreach (var tag in new[] { "Flower_Tag", "OutBound", "TRight_Tag", "TLeft_Tag", "TForward_Tag", "TBack_Tag",
			"Teach01", "Teach02", "Teach03", "Path_Tag" })
			Make(tag, new Vector3(3 * n++, 1, 5), stage, tag).AddComponent<Collider>();

		Make("SObject00", new Vector3(30, 1, 3), stage).AddComponent<Rigidbody>();
		Make("Loc00", new Vector3(30, 1, 2), stage);
	}

	static GameObject Make(string name, Vector3 position, Transform parent = null, string tag = "Untagged")
	{
		var o = new GameObject(name);
		o.tag = tag;
		o.transform.position = position;
		o.transform.parent = parent;
		return o;
	}

	static void Place(string table)
	{
		foreach (var entry in table.Split(", "))
		{
			var w = entry.Split(' ').Skip(1).Select(float.Parse).ToList();
			layout[entry.Split(' ')[0]] = new Rect(w[0], w[1], w.Count > 2 ? w[2] : 0, w.Count > 2 ? w[3] : 0);
		}
	}

	// Gives the script's GUI, texture and sound fields their placeholders, arrays entry by entry.
	static void Fill(MonoBehaviour script, bool shown)
	{
		foreach (var field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			var array = field.GetValue(script) as System.Array;
			if (array == null)
				field.SetValue(script, Placeholder(field.FieldType, field.Name, shown) ?? field.GetValue(script));
			else
				for (int i = 0; i < array.Length; i++)
					array.SetValue(Placeholder(field.FieldType.GetElementType(), field.Name + "[" + i + "]", shown) ?? array.GetValue(i), i);
		}
	}

	static object Placeholder(Type type, string name, bool shown)
	{
		if (type == typeof(Texture)) return new Texture(name);
		// Each clip made here is one second long, the AudioClip default in Components.cs, unlike a
		// real clip, whose length is that of its sound.
		if (type == typeof(AudioClip)) return new AudioClip(name);
		if (type != typeof(GUITexture)) return null;

		Rect place;
		layout.TryGetValue(name, out place);
		var gui = Make(name, new Vector3(place.x, place.y, 0)).AddComponent<GUITexture>();
		gui.texture = new Texture(name);
		gui.pixelInset = new Rect(0, 0, place.width * Screen.currentResolution.width, place.height * Screen.currentResolution.height);
		gui.enabled = shown;
		return gui;
	}
}
