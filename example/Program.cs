// The engine's part: loads the scene, runs frames, and passes on one player's tap named on the command line.
using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;

public class Scene
{
	public GameObject[] objects;
	public InAppHandler handler;
	public TextMesh cash;
	public TextMesh coins;
	public GameObject zombie;

	// A receipt server stand-in on a free 127.0.0.1 port.
	public static ReceiptServer StartReceiptServer()
	{
		// Binding port 0 makes the OS pick a free loopback port, which is read and then released
		// so ReceiptServer's HttpListener can bind it.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return new ReceiptServer(port);
	}

	public static Scene Load(string receiptVerifyURL)
	{
		Scene scene = new Scene();
		GameObject store = new GameObject("InAppHandler");
		scene.handler = store.AddComponent<InAppHandler>();
		// AddComponent has already sent Awake and OnEnable, but Start is only queued for the next
		// frame, so the handler has this URL by the time it starts.
		scene.handler.receiptVerifyURL = receiptVerifyURL;
		// Each counter shows the stored total at load and is tagged with its name, so
		// FindGameObjectWithTag can find it.
		scene.cash = text("Cash", PreferenceManager.getPlayerCash());
		scene.coins = text("Coin", PreferenceManager.getPlayerCoins());
		scene.zombie = new GameObject("Zombie");
		// Animator and Animation go on before ZombieAnimationHandler, so they exist when its Awake
		// and OnEnable run inside AddComponent; the clip is registered as "idle" because
		// Animation.Play returns false for a name it lacks.
		scene.zombie.AddComponent<Animator>();
		AnimationClip idle = new AnimationClip();
		idle.name = "idle";
		scene.zombie.AddComponent<Animation>().AddClip(idle, "idle");
		scene.zombie.AddComponent<ZombieAnimationHandler>();
		scene.objects = new GameObject[]{store, scene.cash.gameObject, scene.coins.gameObject, scene.zombie};
		return scene;
	}

	static TextMesh text(string tag, int value)
	{
		GameObject go = new GameObject(tag);
		go.tag = tag;
		TextMesh mesh = go.AddComponent<TextMesh>();
		mesh.text = value.ToString();
		return mesh;
	}

	public void Unload()
	{
		foreach (GameObject go in objects)
			GameObject.Destroy(go);
	}

	static int Main(string[] args)
	{
		ReceiptServer server = StartReceiptServer();
		Scene scene = Load(server.url);
		// Runs frames until no Start, posted message or coroutine is pending, so startup finishes
		// before any tap.
		Engine.RunUntilIdle();
		if (args.Length > 0)
		{
			// args[0] names the call and the rest are its string arguments: "showCustomInApp X"
			// gives arguments ["X"].
			string[] arguments = new string[args.Length - 1];
			Array.Copy(args, 1, arguments, 0, arguments.Length);
			Action tap = null;
			object result = null;
			MethodInfo method = typeof(InAppHandler).GetMethod(args[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly);
			// A method declared on InAppHandler itself wins when its parameter count matches; an
			// instance method runs on the scene's handler, a static one on no target.
			if (method != null && method.GetParameters().Length == arguments.Length)
				tap = delegate { result = method.Invoke(method.IsStatic ? null : scene.handler, arguments); };
			else if (args[0] == "playAnimation" && arguments.Length == 1)
				tap = delegate { scene.zombie.GetComponent<ZombieAnimationHandler>().playAnimation((ZombieAnimationHandler.AnimState)Enum.Parse(typeof(ZombieAnimationHandler.AnimState), arguments[0])); };
			else if (args[0] == "recoverHit" && arguments.Length == 0)
				tap = delegate { scene.zombie.SendMessage("recoverHit"); };
			// With no match, prints the usage, leaving out property and event accessors, and exits
			// with 1.
			if (tap == null)
			{
				Console.WriteLine("Calls: playAnimation <" + string.Join("|", Enum.GetNames(typeof(ZombieAnimationHandler.AnimState))) + ">, recoverHit, or one of InAppHandler's:");
				foreach (MethodInfo call in typeof(InAppHandler).GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly))
					if (!call.IsSpecialName)
						Console.WriteLine("  " + call.Name + (call.GetParameters().Length > 0 ? " <" + string.Join("> <", Array.ConvertAll(call.GetParameters(), p => p.Name)) + ">" : ""));
				server.Stop();
				return 1;
			}
			// Engine.Run logs an exception instead of ending the program; the frames after it
			// deliver the billing answers the call posted.
			Engine.Run(tap);
			Engine.RunUntilIdle();
			Console.WriteLine("Result: " + result);
		}
		Console.WriteLine("Cash: " + PreferenceManager.getPlayerCash() + ", coins: " + PreferenceManager.getPlayerCoins() + ", zombie Anim: " + scene.zombie.GetComponent<Animator>().GetInteger("Anim"));
		server.Stop();
		return 0;
	}
}
