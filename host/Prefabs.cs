// The prefabs and animator controllers the editor would hold, with blank art, under their Resources paths.
using System;
using UnityEngine;
using B = Build;

/// <summary>
/// Builds from code every prefab and animator controller that other code loads by Resources path,
/// so Register must run before any of those loads. The static fields hold pieces that several
/// builders below point at.
/// </summary>
public static class Prefabs
{
	/// <summary>
	/// Index of Unity's built-in Ignore Raycast layer, so trigger volumes put on it are skipped by
	/// raycast queries.
	/// </summary>
	const int IgnoreRaycast = 2;
	static GameObject tracer, flash, deadEffect;
	static RuntimeAnimatorController enemyAnimation;

	public static void Register()
	{
		// Animator controllers: one per weapon for the player; the enemies and pets share one each.
		string[] weapons = { "Gun", "Shotgun", "Sniper", "Minigun", "RPG", "Railgun", "Bow", "FlameThrower", "IceThrower" };
		// Matched to weapons by index, so both arrays must keep the same length and order. Each
		// value becomes the attack state's length in PlayerAnimation, for example 0.6 for Shotgun.
		float[] periods = { 0.2f, 0.6f, 1, 0.2f, 0.4f, 0.8f, 0.6f, 0.2f, 0.2f };
		for (int i = 0; i < weapons.Length; i++)
			Engine.RegisterAsset("Animator Controller/Player/Player_" + weapons[i], PlayerAnimation(weapons[i], periods[i]));
		// Shared by every enemy skin through Enemy. Layer 0 holds movement, hits and death, and
		// layer 1 holds the attack, whose events at 0.4 and 0.8 open and close the attack volume.
		enemyAnimation = new RuntimeAnimatorController();
		enemyAnimation.AddState("Idle", 0, 1, true);
		enemyAnimation.AddState("Move", 0, 1, true).When("Move", AnimatorCondition.Greater, 0.1f);
		enemyAnimation.AddState("Hit", 0, 0.4f).When("Hit", AnimatorCondition.Trigger);
		// Dead keeps its last frame and raises DeadEvent at 1.5, the same value as its length.
		// Character.DeadEvent answers it by destroying the body.
		enemyAnimation.AddState("Dead", 0, 1.5f).When("Dead", AnimatorCondition.Trigger).Event(1.5f, "DeadEvent").hold = true;
		enemyAnimation.AddState("Knockback", 0, 0.3f).When("Knockback", AnimatorCondition.Trigger);
		enemyAnimation.AddState("AttackIdle", 1, 0.1f).hold = true;
		enemyAnimation.AddState("Attack", 1, 1).When("Attack", AnimatorCondition.Trigger).Event(0.4f, "AttackEventEnter").Event(0.8f, "AttackEventExit");
		// Pets have no hit, death or knockback states. Their Move uses an If condition, where
		// enemies compare a float against 0.1.
		RuntimeAnimatorController petAnimation = new RuntimeAnimatorController();
		petAnimation.AddState("Idle", 0, 1, true);
		petAnimation.AddState("Move", 0, 1, true).When("Move", AnimatorCondition.If);
		petAnimation.AddState("Attack", 0, 0.8f, false, "Attack").When("Attack", AnimatorCondition.Trigger).Event(0.3f, "AttackEventEnter").Event(0.6f, "AttackEventExit");

		// Pieces the prefabs point at.
		tracer = Bullet("Tracer", false);
		// These fields and locals must be set before the builders below read them, because the
		// builders point at these same objects instead of making their own.
		flash = Flash("GunFlash", false);
		GameObject explosion = B.Asset("Explosion", go => Particle(go, 1, true)), blast = B.Asset("Blast", go => Particle(go, 0.5f, false));
		GameObject aim = B.Asset("Aim", go => { B.Add<AimController>(go); B.Add<UISprite>(go.transform, "Reticle"); });
		GameObject flame = B.Asset("Flame", go => B.Add<ParticleSystem>(go)), flameBullet = Bullet("FlameBullet", true, 0.6f);
		GameObject[] arrows = { Bullet("ArrowCritical", true), Bullet("ArrowPierce", true), Bullet("ArrowMulti", true), Bullet("ArrowBomber", true) };
		deadEffect = B.Asset("DeadEffect", go => { B.Add<CharacterDeadEffect>(go); B.Add<Animation>(go).AddClip("Dead", 1); B.Add<MeshRenderer>(go.transform, "Pieces"); });
		// The Boomer's blast is a single-hit trigger of radius 4, raised 0.1 above the ground,
		// with a five-second Floor particle child.
		GameObject fragment = B.Asset("BoomerExplosion", go =>
		{
			go.transform.position = new Vector3(0, 0.1f, 0);
			Trigger(go, 4);
			B.Add<SingleHitCollider>(go);
			B.Add<EffectBoomerExplosion>(go).floor = Particle(B.Child(go.transform, "Floor"), 5, false);
		});

		// Weapons (WeaponTable ModelName).
		const string W = "Model/Weapon/";
		// Gun, Shotgun, Sniper and Minigun point at the same tracer and flash. Only the Sniper
		// also gets the aim reticle.
		B.Prefab(W + "Gun", go => Shoot(Weapon<Gun>(go), flash, tracer));
		B.Prefab(W + "Shotgun", go => Shoot(Weapon<Shotgun>(go), flash, tracer));
		B.Prefab(W + "Sniper", go => Shoot(Weapon<Sniper>(go), flash, tracer).aimPrefab = aim);
		B.Prefab(W + "Minigun", go => Minigun(go));
		B.Prefab(W + "RPG", go =>
		{
			// The rocket is a hitting projectile of radius 0.5 that flies 25 units. bulletSpeed is
			// also 25, so the flight lasts one second.
			RPG r = Shoot(Weapon<RPG>(go), null, Bullet("Rocket", true, 0.5f, 25));
			r.bulletSpeed = 25;
			r.goExplosionEffect = explosion;
			// One blast prefab serves both ends. The front blast sits at the muzzle, and the back
			// blast sits at a Back child half a unit behind, turned 180 degrees to face backward.
			r.prefabFrontBlast = r.prefabBackBlast = blast;
			r.objRocket = B.Child(r.bulletPoint, "Rocket", typeof(MeshRenderer));
			r.tFrontBlast = r.bulletPoint;
			r.tBackBlast = r.tBackPoint = B.Child(go.transform, "Back").transform;
			r.tBackPoint.localPosition = new Vector3(0, 0, -0.5f);
			r.tBackPoint.localEulerAngles = new Vector3(0, 180, 0);
		});
		B.Prefab(W + "Railgun", go =>
		{
			// The Railgun takes the flash variant with particles. Its bullet has a 0.6 radius
			// trigger and flies at 40 over the default 50 units.
			Railgun r = Shoot(Weapon<Railgun>(go), Flash("RailFlash", true), Bullet("RailBullet", true, 0.6f));
			r.bulletSpeed = 40;
			r.goExplosionEffect = explosion;
		});
		B.Prefab(W + "Bow", go =>
		{
			// The Bow fires the four arrow projectiles in the order Critical, Pierce, Multi,
			// Bomber, with four empty sound slots; its laser scope starts hidden.
			Bow b = Weapon<Bow>(go);
			b.bulletSpeed = 30;
			b.bulletPrefabs = arrows;
			b.attackBowSounds = new AudioClip[4];
			b.goSelectEffect = B.Asset("BowSelector", s => B.Add<ParticleSystem>(s));
			b.goExplosionEffect = explosion;
			b.goLaserScope = B.Child(go.transform, "LaserScope", typeof(MeshRenderer));
			b.goLaserScope.SetActive(false);
		});
		// Both throwers share the flame particle and the 0.6-radius flame bullet; only the
		// component type differs.
		B.Prefab(W + "FlameThrower", go => Spray(Weapon<FlameThrower>(go), flame, flameBullet));
		B.Prefab(W + "IceThrower", go => Spray(Weapon<IceThrower>(go), flame, flameBullet));

		// The player: controller, skins, and the two in-game skills.
		B.Prefab("Model/Character/Controller/Player", go => PlayerBody(go, typeof(PlayerCharacter)));
		// The skins are separate prefabs built with a null controller, each with the bone chain
		// that ends in Hand_Right.
		foreach (string skin in new[] { "Soldier", "Ranger", "Medic", "Commando" })
			B.Prefab("Model/Character/Skin/Player/" + skin, go => Bones(Skin<PlayerAnimator>(go, null)));
		B.Prefab("Model/Skill/Ingame/HeavyGunner", go =>
		{
			// HeavyGunner is a full player body with extra components and its own skin child
			// driven by the Minigun controller. The Resources.Load works only because the
			// registration loop at the top of Register has already run.
			PlayerBody(go, typeof(AlternativeCharacter), typeof(PlayerSkill), typeof(HeavyGunner));
			go.GetComponent<PlayerSkill>().skillID = "nOC";
			Transform hand = Bones(Skin<PlayerAnimator>(B.Child(go.transform, "Skin"), Resources.Load<RuntimeAnimatorController>("Animator Controller/Player/Player_Minigun")));
			// The Minigun sits in Hand_Right, turned 180 degrees about its forward axis.
			Minigun(B.Child(hand, "Minigun")).transform.localRotation = Quaternion.Euler(0, 0, 180);
		});
		B.Prefab("Model/Skill/Ingame/Helicopter", go =>
		{
			// The helicopter is placed 8 units up. It fires the shared tracer from attackPoint,
			// one unit below and one ahead of its origin.
			go.transform.position = new Vector3(0, 8, 0);
			B.Add<AudioSource>(go).loop = true;
			SupportingFire f = B.Add<SupportingFire>(go);
			f.skillID = "OVP";
			f.bulletPrefab = tracer;
			f.attackPoint = B.Add<AudioSource>(go.transform, "attackPoint").transform;
			f.attackPoint.localPosition = new Vector3(0, -1, 1);
			B.Add<MeshRenderer>(go.transform, "Body");
		});

		// Enemies (EnemyTable ModelName + "_" + variant).
		const string E = "Model/Character/Skin/Enemy/";
		// Zombie_02 differs from Zombie_01 only by a moveSpeedOffset of 1.2.
		B.Prefab(E + "Zombie_01", go => Melee<NpcShortrange, EnemyDefaultAI>(go));
		B.Prefab(E + "Zombie_02", go => Melee<NpcShortrange, EnemyDefaultAI>(go).moveSpeedOffset = 1.2f);
		B.Prefab(E + "Shielder_01", go =>
		{
			// The shield is a child box 1 by 2 by 1, centred 0.9 ahead at height 1. It carries the
			// EnemyShield tag and layer rather than Enemy.
			BoxCollider shield = B.Add<BoxCollider>(go.transform, "Shield");
			shield.tag = "EnemyShield";
			shield.gameObject.layer = LayerMask.NameToLayer("EnemyShield");
			shield.center = new Vector3(0, 1, 0.9f);
			shield.size = new Vector3(1, 2, 1);
			Melee<NpcShortrange, EnemyOppressorAI>(go).shild = shield;
		});
		B.Prefab(E + "Rugger_01", go => Melee<EnemyRuggerMan, EnemyDefaultAI>(go));
		B.Prefab(E + "Boomer_01", go =>
		{
			// The Boomer uses Enemy directly, not Melee. Its attack volume has radius 1.2 against
			// Melee's 0.8, and its fragment is the BoomerExplosion built above.
			NpcExplosion b = Enemy<NpcExplosion, EnemyDefaultAI>(go);
			b.npcAttackController = Attack(go, 1.2f);
			b.fragment = fragment;
			b.explosionSound = "Boomer_explosion";
		});

		// Pets (PetTable ids).
		B.Prefab("Model/Pet/Dog", go => Pet(go, "P001", petAnimation));
		B.Prefab("Model/Pet/Robot", go => Pet(go, "P002", petAnimation));

		// Hit labels, effects and drops of the stage.
		foreach (string name in new[] { "Recovery", "PlayerHit", "EnemyHit", "EnemyCritical" })
			B.Prefab("Message/" + name, go => { B.Add<UICaracterMessage>(go); B.Add<Animation>(go).AddClip("Show", 1); B.Add<UILabel>(go.transform, "Label"); });
		// Effects passed true also get EffectTimeDestroy. The others carry only the particle
		// system with the given duration, such as 5 seconds for the revive effect.
		B.Prefab("Effect/Fx_Enemy_Oppressor_Bounce", go => Particle(go, 0.5f, true));
		B.Prefab("Effect/FX_Item_Revive_Immortal", go => Particle(go, 5, false));
		B.Prefab("Effect/FX_Player_HeavyArmor_Change", go => Particle(go, 1.5f, true));
		B.Prefab("Effect/FX_Player_HeavyArmor_Crash", go => Particle(go, 1.5f, true));
		// Each drop is a one-unit trigger raised half a unit, on the Ignore Raycast layer.
		foreach (string name in new[] { "DropHeal", "DropGold", "DropHealBig" })
			B.Prefab("Model/Item/Drop/" + name, go => { B.Add<DropItem>(go); Trigger(go, 1).center = new Vector3(0, 0.5f, 0); B.Add<MeshRenderer>(go.transform, "Model"); });

		// Display-only models of the shop lists.
		for (int i = 1; i <= 7; i++)
			B.Prefab("Model/Item/Shop/Item0" + i, Display);
		// The shop items Item01 to Item07 and these two skill models carry only a Model mesh
		// renderer child.
		B.Prefab("Model/Skill/Shop/Helicopter", Display);
		B.Prefab("Model/Skill/Shop/HeavyGunner", Display);

		// UI: the loading spinner and the fade overlay (a group with its image, and the logo's animation on a RectTransform).
		B.Prefab("UILoading", go => B.Add<UILoading>(go).target = B.Add<UISprite>(go.transform, "Spinner"));
		B.Prefab("FadeInOut", go =>
		{
			B.Add<UIFadeInOut>(go);
			GameObject group = B.Child(go.transform, "Background", typeof(UIGropupController), typeof(UnityEngine.UI.Image));
			// The background starts at alpha 0 over a black image.
			group.GetComponent<CanvasGroup>().alpha = 0;
			group.GetComponent<UnityEngine.UI.Image>().color = Color.black;
			GameObject logo = new GameObject("Logo", typeof(RectTransform));
			// Passing false for worldPositionStays keeps the logo's local RectTransform values
			// instead of changing them to hold its world position.
			logo.transform.SetParent(group.transform, false);
			Animation a = B.Add<Animation>(logo);
			a.AddClip("LogoFadeIn", 1);
			a.AddClip("LogoFadeOut", 1);
		});

	}

	// Layer 0 moves and dies; the last layer attacks (Exit at its default's time 0; continuous weapons Enter on layer 1).
	static RuntimeAnimatorController PlayerAnimation(string weapon, float period)
	{
		RuntimeAnimatorController c = new RuntimeAnimatorController();
		c.AddState("Idle", 0, 1, true);
		c.AddState("Move", 0, 0.8f, true).When("Move", AnimatorCondition.Equals, 1);
		c.AddState("MoveBack", 0, 0.8f, true).When("Move", AnimatorCondition.Equals, -1);
		c.AddState("Dead", 0, 1.5f).When("Dead", AnimatorCondition.Trigger).hold = true;
		c.AddState("Revival", 0, 1).When("Revival", AnimatorCondition.Trigger);
		c.AddState("Knockback", 0, 0.3f).When("Knockback", AnimatorCondition.Trigger);
		// Minigun, FlameThrower and IceThrower stay, so they get a third layer. AttackReady and
		// AttackStart on layer 1 raise Enter once, and a looping AttackStay on layer 2 raises
		// AttackEventStay at half its period.
		bool stay = weapon == "Minigun" || weapon.EndsWith("Thrower");
		int last = stay ? 2 : 1;
		if (stay)
		{
			c.AddState("AttackReady", 1, 0.1f).hold = true;
			c.AddState("AttackStart", 1, 0.1f).When("Attack", AnimatorCondition.If).Event(0, "AttackEventEnter").hold = true;
		}
		c.AddState("AttackIdle", last, 0.1f).Event(0, "AttackEventExit").hold = true;
		AnimatorState attack = c.AddState(stay ? "AttackStay" : "Attack", last, period, true, stay ? "AttackStay" : null).When("Attack", AnimatorCondition.If);
		// The AttackSpeed parameter scales only this state, so changing the rate of fire leaves
		// movement untouched.
		attack.speedParameter = "AttackSpeed";
		if (weapon == "Bow") attack.Event(0, "AttackEventWait");
		// Traced: Gun (0.2) raises Enter at 0. Bow (0.6) raises Wait at 0 and Enter at 0.3.
		// Minigun (0.2) raises Stay at 0.1.
		attack.Event(stay || weapon == "Bow" ? period / 2 : 0, stay ? "AttackEventStay" : "AttackEventEnter");
		// Only RPG reloads, on the attack layer, and it raises ReloadEnd at 1.2, equal to the
		// state's length.
		if (weapon == "RPG") c.AddState("Reload", last, 1.2f).When("Reload", AnimatorCondition.If).Event(1.2f, "ReloadEnd");
		return c;
	}

	/// <summary>
	/// Returns the system so callers such as the Boomer's blast can keep it in a field.
	/// </summary>
	static ParticleSystem Particle(GameObject go, float duration, bool timed)
	{
		ParticleSystem p = B.Add<ParticleSystem>(go);
		p.duration = duration;
		if (timed) B.Add<EffectTimeDestroy>(go);
		return p;
	}

	// A trigger volume, kept out of raycasts.
	static SphereCollider Trigger(GameObject go, float radius)
	{
		go.layer = IgnoreRaycast;
		SphereCollider s = B.Add<SphereCollider>(go);
		s.isTrigger = true;
		s.radius = radius;
		return s;
	}

	// A bullet flies its distance (BulletController); a projectile also hits by trigger (SingleHitCollider).
	static GameObject Bullet(string name, bool hits, float radius = 0.5f, float dist = 50)
	{
		// With hits false, as for Tracer, the builder returns before adding any collider. Rocket
		// passes radius 0.5 and dist 25 in place of the default 50.
		return B.Asset(name, go =>
		{
			B.Add<MeshRenderer>(go);
			B.Add<BulletController>(go).dist = dist;
			if (!hits) return;
			Trigger(go, radius);
			B.Add<SingleHitCollider>(go);
		});
	}

	// A muzzle flash: GunFlash fades its light; the Railgun's also plays its particles.
	static GameObject Flash(string name, bool particles)
	{
		return B.Asset(name, go =>
		{
			B.Add<GunFlash>(go);
			if (particles) B.Add<ParticleSystem>(go);
			// Light and Flare are children, so they follow the flash's transform.
			B.Add<Light>(go.transform, "Light");
			B.Add<MeshRenderer>(go.transform, "Flare");
		});
	}

	// A weapon model with its muzzle: Gun kinds hit by raycast (RaycastHitCollider), Squirt kinds play their own AudioSource.
	static T Weapon<T>(GameObject go) where T : Ranged
	{
		B.Add<MeshRenderer>(go);
		T w = B.Add<T>(go);
		// Only Gun subclasses get the raycast hitter. Every other Ranged weapon gets a looping
		// AudioSource that stays silent until script plays it.
		if (w is Gun) B.Add<RaycastHitCollider>(go);
		else
		{
			AudioSource a = B.Add<AudioSource>(go);
			a.loop = true;
			a.playOnAwake = false;
		}
		// The muzzle is a child placed 0.6 forward. The RPG hangs its rocket and front blast on
		// it.
		w.bulletPoint = B.Child(go.transform, "Muzzle").transform;
		w.bulletPoint.localPosition = new Vector3(0, 0, 0.6f);
		return w;
	}

	/// <summary>
	/// Returns the same object typed as T so callers can go on setting fields, as the Sniper and
	/// RPG builders do.
	/// </summary>
	static T Shoot<T>(T gun, GameObject muzzleFlash, GameObject bullet) where T : Gun
	{
		gun.flash = muzzleFlash;
		gun.bulletPrefab = bullet;
		return gun;
	}

	static Minigun Minigun(GameObject go)
	{
		Minigun m = Shoot(Weapon<Minigun>(go), flash, tracer);
		// The barrel child is stored on the Minigun. HeavyGunner reuses this builder on a hand
		// bone.
		m.tfBarrel = B.Child(go.transform, "Barrel").transform;
		return m;
	}

	/// <summary>
	/// Throwers fire at 15 units per second over 7 units, about 0.47 seconds of flight.
	/// </summary>
	static void Spray(Squirt s, GameObject particle, GameObject bullet)
	{
		s.particlePrefab = particle;
		s.bulletPrefab = bullet;
		s.bulletSpeed = 15;
		s.dist = 7;
	}

	// A character skin: Animator, its script, a skinned mesh and a blob-shadow Projector.
	static Transform Skin<T>(GameObject go, RuntimeAnimatorController controller) where T : CharacterAnimator
	{
		// With a null controller, as for the player skins, no controller is assigned here.
		B.Add<Animator>(go).runtimeAnimatorController = controller;
		B.Add<T>(go);
		B.Add<SkinnedMeshRenderer>(go);
		// The shadow projector sits 3 units above the skin's origin.
		B.Add<Projector>(go.transform, "Shadow").transform.localPosition = new Vector3(0, 3, 0);
		return go.transform;
	}

	// The bones PlayerParts searches; the weapon goes in Hand_Right.
	static Transform Bones(Transform skin)
	{
		// Traced for unrotated, unscaled bones, the right hand sits 0.2 + 0.1 = 0.3 across, 1.1 +
		// 0.35 - 0.2 = 1.25 up and 0.4 forward of the skin.
		Transform body = Bone(skin, "Body_int", 0, 1.1f, 0);
		Bone(Bone(body, "Clavicle_Left_int", -0.2f, 0.35f, 0), "Hand_Left", -0.1f, -0.2f, 0.4f);
		return Bone(Bone(body, "Clavicle_Right_int", 0.2f, 0.35f, 0), "Hand_Right", 0.1f, -0.2f, 0.4f);
	}

	static Transform Bone(Transform parent, string name, float x, float y, float z)
	{
		Transform t = B.Child(parent, name).transform;
		t.localPosition = new Vector3(x, y, z);
		return t;
	}

	static void Capsule(GameObject go)
	{
		// Reads rather than adds the collider and Rigidbody, so both must already be on go. The
		// capsule then spans 0 to 2 units up with radius 0.5.
		CapsuleCollider c = go.GetComponent<CapsuleCollider>();
		c.center = new Vector3(0, 1, 0);
		c.radius = 0.5f;
		c.height = 2;
		Rigidbody r = go.GetComponent<Rigidbody>();
		// Kinematic and without gravity, so characters move only by transform writes, such as
		// Character's knockback and NpcAI's steering.
		r.isKinematic = true;
		r.useGravity = false;
	}

	// PlayerParts before the character (its Awake reads them); the controller's RequireComponents add capsule and Rigidbody.
	static void PlayerBody(GameObject go, params Type[] character)
	{
		go.tag = "Player";
		go.layer = LayerMask.NameToLayer("Player");
		B.Add<PlayerParts>(go);
		// AddComponent by Type lets one helper add different character classes, in the order
		// given.
		foreach (Type t in character) go.AddComponent(t);
		B.Add<PlayerController>(go);
		B.Add<AudioSource>(go);
		Capsule(go);
	}

	// Root tag/layer Enemy with the character, its AI, capsule, kinematic Rigidbody and AudioSource; a skin child.
	static T Enemy<T, AI>(GameObject go) where T : NpcCharacter where AI : NpcAI
	{
		go.tag = "Enemy";
		go.layer = LayerMask.NameToLayer("Enemy");
		B.Add<AudioSource>(go);
		T npc = B.Add<T>(go);
		B.Add<AI>(go);
		Capsule(go);
		// Every enemy gets the same attack sound and dead effect. The skin child gets the shared
		// enemy controller and a CharacterParts, which Character.Awake finds through
		// GetComponentInChildren.
		npc.attackSound = new[] { "Zombie_attack" };
		npc.deadEffect = deadEffect;
		B.Add<CharacterParts>(Skin<NpcAnimator>(B.Child(go.transform, "Skin"), enemyAnimation).gameObject);
		return npc;
	}

	// The attack volume in front: a trigger that NpcAttackDefault switches on between the attack events.
	static NpcAttackController Attack(GameObject go, float radius)
	{
		GameObject a = B.Child(go.transform, "Attack");
		// One unit ahead and one up, so with Melee's 0.8 radius the volume reaches 1.8 ahead of
		// the root.
		a.transform.localPosition = new Vector3(0, 1, 1);
		Trigger(a, radius);
		NpcAttackDefault n = B.Add<NpcAttackDefault>(a);
		// Only Player-tagged colliders count as hits.
		n.hitTags = new[] { "Player" };
		return n;
	}

	static T Melee<T, AI>(GameObject go) where T : NpcShortrange where AI : NpcAI
	{
		T npc = Enemy<T, AI>(go);
		npc.npcAttackController = Attack(go, 0.8f);
		return npc;
	}

	static void Pet(GameObject go, string id, RuntimeAnimatorController controller)
	{
		// Pets go on the Ally layer with no tag set. They move by NavMeshAgent instead of the
		// kinematic capsule the enemies use.
		go.layer = LayerMask.NameToLayer("Ally");
		B.Add<AudioSource>(go);
		B.Add<NavMeshAgent>(go);
		PetAttackerAI ai = B.Add<PetAttackerAI>(go);
		ai.targetTypeId = id;
		ai.attackSound = new[] { "Pet_attack" };
		// The controller is set on the model child's Animator, next to PetAnimator and the mesh.
		B.Child(go.transform, "Model", typeof(Animator), typeof(PetAnimator), typeof(SkinnedMeshRenderer)).GetComponent<Animator>().runtimeAnimatorController = controller;
	}

	static void Display(GameObject go)
	{
		// Display models get only a mesh child, with no script or collider.
		B.Add<MeshRenderer>(go.transform, "Model");
	}
}
