/*
 * Drives the spray tool's particle effects, cleaning-sound parameters and wind pushes on leaves.
 * Start stops every emitter, sizes a particle buffer, subscribes to hover changes, builds the
 * per-material sound lists and calls OnToolUpdate. StartSpray and EndSpray begin and end a spray.
 * Each Update recomputes the radius/strength/lerp vector, reshapes emitters and pushes leaves only
 * during RoomWashing, and fades sound parameters. LateUpdate then steers the alternate leaf
 * emitter's particles toward the gun. isMainSpray, set by StartSpray, decides isLeafAltTool for
 * the rest of the frame loop, and the distance ratio written by UpdateSprayParameters is read by
 * the next frame's CountSprayRadiusStrengthLerp.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SprayController : MonoBehaviour
{
	public GameObject sprayEndPoint;

	public ParticleSystem spraySplashesPs;

	public ParticleSystem spraySplashesMoldPs;

	public ParticleSystem sprayMainPs;

	public ParticleSystem sprayMainPsD1;

	public ParticleSystem sprayMainPsD2;

	public ParticleSystem sprayFire;

	public ParticleSystem sprayPickaxe;

	public List<ParticleSystemRenderer> sprayMainPsrs;

	public ParticleSystemRenderer firePsr;

	public ParticleSystem sprayMainBackAlt;

	public Vector3 direction => GameManager.character.gunDirection;

	/// <summary>
	/// True only for the secondary (non-main) spray with the leaf blowing tool; it routes emission
	/// to sprayMainBackAlt, reverses leaf impulses and flips the mold splash direction.
	/// </summary>
	private bool isLeafAltTool => !isMainSpray && ToolTypes.tool == ToolTypes.ToolType.LeafBlowingTool;

	/// <summary>
	/// Packs radius in x, strength in y and lerp in z; rebuilt every Update unless the level is
	/// beaten.
	/// </summary>
	public Vector3 sprayRadiusStrengthLerp;

	public Vector2 sprayStartPositionOffset;

	/// <summary>
	/// Player-to-aim distance divided by the maximum line length, written by UpdateSprayParameters
	/// only when the triple tool is off.
	/// </summary>
	private float distanceBetweenCharacterAndAimIn01;

	/// <summary>
	/// Full cone width in degrees; EmitPulse compares each leaf's angle against half of it after
	/// adding the upgrade bonus.
	/// </summary>
	public float coneAngle = 40f;

	/// <summary>
	/// These leaf values are overwritten from ToolTypes by OnToolUpdate, which Start calls, so
	/// inspector values do not survive into play; leafFalloff is not overwritten.
	/// </summary>
	public float leafAngleFactorPow;

	public float leafDistFactorPow;

	public float leafMaxSprayStrength = 6f;

	public float leafMaxStrengthOfSplash = 6f;

	public float leafSplashRadius = 20f;

	public float leafDistFactorSplashPow;

	public float leafFalloff = 1f;

	public bool isMainSpray;

	/// <summary>
	/// Kept in [0,1] and reset to 1 by StartSpray; it drops fast while the hovered item's mold
	/// difference exceeds moldDiffThreshold and recovers slowly otherwise.
	/// </summary>
	public float currentSoundFilterValue;

	public CleanSoundTypes.CleanSoundType currentCleanSoundType;

	public float moldDiffThreshold;

	/// <summary>
	/// Sized once to sprayMainBackAlt's maximum particle count and reused by every LateUpdate.
	/// </summary>
	private ParticleSystem.Particle[] particles;

	/// <summary>
	/// Both lists hold one entry per MaterialForSoundType value, indexed by the enum cast to int;
	/// the loops start at index 1, so the first value's entry is never faded or sent.
	/// </summary>
	[SerializeField]
	private List<bool> materialForSoundEnabled;

	[SerializeField]
	private List<float> materialForSoundValue;

	/// <summary>
	/// The triple radius oscillates between 0 and tripleRadiusMax as
	/// ((cos(timer)*0.5+0.5)^triplePow)*max, while tripleAngle spins the three aim points.
	/// </summary>
	public float tripleCurrentRadius;

	public float tripleRadiusMax;

	public float tripleRadiusSpeed;

	public float tripleRadiusTimer;

	public float triplePow;

	public float tripleAngle;

	public float tripleAngleSpeed;

	public GameObject firePrefab;

	public PickaxeStatus pickaxeStatus;

	public bool wasRiceFlamed;

	private void Start()
	{
		spraySplashesPs.Stop();
		spraySplashesMoldPs.Stop();
		sprayMainPs.Stop();
		sprayMainPsD1.Stop();
		sprayMainPsD2.Stop();
		sprayMainBackAlt.Stop();
		sprayFire.Stop();
		sprayPickaxe.Stop();
		// The buffer must exist before LateUpdate reads particles into it.
		particles = new ParticleSystem.Particle[sprayMainBackAlt.main.maxParticles];
		RG.gm.levelManager.onHoveredItemToCleanChange += OnItemToCleanChange;
		// Rebuilding the lists here discards any serialized contents, so their length always
		// matches the enum count.
		int length = Enum.GetValues(typeof(MaterialForSoundType)).Length;
		materialForSoundEnabled = new List<bool>();
		materialForSoundValue = new List<float>();
		for (int i = 0; i < length; i++)
		{
			materialForSoundEnabled.Add(false);
			materialForSoundValue.Add(0f);
		}
		// Runs last so leaf parameters and spray colours are in place before the first Update.
		OnToolUpdate();
	}

	private void Update()
	{
		sprayEndPoint.transform.position = GameManager.aimPosition;
		// Runs before UpdateSprayParameters, so it uses the distance ratio from the previous frame
		// or from StartSpray.
		CountSprayRadiusStrengthLerp();
		// Emitter reshaping and leaf pushes happen only while the level is in RoomWashing.
		if (GameManager.lm.currentLevelStatusType == LevelStatusType.RoomWashing)
		{
			UpdateSprayParameters();
			EmitPulse();
		}
		if (isLeafAltTool)
		{
			sprayMainBackAlt.gameObject.transform.position = GameManager.aimPosition;
		}
		if (GameManager.lm.hoveredItemToClean != null && GameManager.lm.moldDiffFromSelectedItemToClean > moldDiffThreshold)
		{
			// Rates are per 60 fps frame via deltaTime*60: falling 0.5 empties the filter in 2
			// frames, rising 0.02 takes 50 frames from 0 to 1.
			currentSoundFilterValue -= 0.5f * Time.deltaTime * 60f;
		}
		else
		{
			currentSoundFilterValue += 0.02f * Time.deltaTime * 60f;
		}
		currentSoundFilterValue = Mathf.Clamp01(currentSoundFilterValue);
		RG.sound.SetParameterToSound("Filter1", currentCleanSoundType, currentSoundFilterValue);
		// An enabled material rises 0.5 per 60 fps frame; a disabled one falls 0.08, about 12.5
		// frames from 1 to 0; the enum member name is the sound parameter name.
		for (int i = 1; i < materialForSoundEnabled.Count; i++)
		{
			if (materialForSoundEnabled[i])
			{
				materialForSoundValue[i] += 0.5f * Time.deltaTime * 60f;
			}
			else
			{
				materialForSoundValue[i] -= 0.08f * Time.deltaTime * 60f;
			}
			materialForSoundValue[i] = Mathf.Clamp01(materialForSoundValue[i]);
			string text = ((MaterialForSoundType)i).ToString();
			// With Detergent the Pink parameter is held at 1 regardless of its faded value.
			if (text == "Pink" && ToolTypes.tool == ToolTypes.ToolType.Detergent)
			{
				RG.sound.SetParameterToSound(text, currentCleanSoundType, 1f);
			}
			else
			{
				RG.sound.SetParameterToSound(text, currentCleanSoundType, materialForSoundValue[i]);
			}
		}
		if (IsTripleTool())
		{
			// Keeps the two extra triple emitters drawn at the same sorting order as the main one.
			sprayMainPsrs[1].sortingOrder = sprayMainPsrs[0].sortingOrder;
			sprayMainPsrs[2].sortingOrder = sprayMainPsrs[0].sortingOrder;
		}
		// Advances every frame whatever the tool. Example: with triplePow 2, a cosine of 0 gives
		// factor 0.5, squared 0.25, so the radius is a quarter of tripleRadiusMax.
		tripleRadiusTimer += Time.deltaTime * tripleRadiusSpeed;
		float radiusFactor = Mathf.Cos(tripleRadiusTimer) * 0.5f + 0.5f;
		radiusFactor = Mathf.Pow(radiusFactor, triplePow);
		tripleCurrentRadius = radiusFactor * tripleRadiusMax;
		tripleAngle += Time.deltaTime * tripleAngleSpeed;
	}

	private void LateUpdate()
	{
		// Every particle's velocity is overwritten to point at the gun at speed 220; GetParticles
		// returns how many were copied, and only that many are written back.
		if ((bool)GameManager.lm && isLeafAltTool)
		{
			int particleCount = sprayMainBackAlt.GetParticles(particles);
			for (int i = 0; i < particleCount; i++)
			{
				Vector3 toGun = ((Vector3)GameManager.lm.characterController.gunPosition - particles[i].position).normalized;
				particles[i].velocity = toGun * 220f;
			}
			sprayMainBackAlt.SetParticles(particles, particleCount);
		}
	}

	public void StartSpray(bool isMain)
	{
		isMainSpray = isMain;
		// Secondary spray with a non-leaf-alt tool gets radius 0, which makes sprayFactor zero and
		// selects the fixed-strength branch in CountSprayRadiusStrengthLerp.
		GameManager.character.sprayRadius = ((!isMain && !isLeafAltTool) ? 0f : 0.7f);
		// sprayMainPs is not yet playing here, so its shape block is skipped; splash rotations and
		// the non-triple lifetime are still set.
		UpdateSprayParameters();
		if (ToolTypes.DoEnableSplashes())
		{
			spraySplashesPs.Play();
		}
		// Mold splashes play on every spray, while ordinary splashes depend on the tool.
		spraySplashesMoldPs.Play();
		if (!isMain && ToolTypes.tool == ToolTypes.ToolType.LeafBlowingTool)
		{
			sprayMainBackAlt.Play();
		}
		else
		{
			sprayMainPs.Play();
		}
		// The filter restarts fully open and is faded by Update from there.
		currentSoundFilterValue = 1f;
		CleanSoundTypes.CleanSoundType cleanSoundByTool = ToolTypes.GetCleanSoundByTool();
		currentCleanSoundType = cleanSoundByTool;
		RG.sound.SetParameterToSound("Filter1", cleanSoundByTool, currentSoundFilterValue);
		RG.sound.PlayCleanSound(cleanSoundByTool);
		// Rmb is 0 for the main spray and 1 for the secondary; Tool3 is 1 only for
		// PowerWashingHardTool.
		RG.sound.SetParameterToSound("Rmb", cleanSoundByTool, isMain ? 0 : 1);
		RG.sound.SetParameterToSound("Tool3", cleanSoundByTool, (ToolTypes.tool == ToolTypes.ToolType.PowerWashingHardTool) ? 1 : 0);
		// The two extra emitters are active only in triple mode and deactivated otherwise.
		if (IsTripleTool())
		{
			sprayMainPsD1.gameObject.SetActive(true);
			sprayMainPsD2.gameObject.SetActive(true);
			sprayMainPsD1.Play();
			sprayMainPsD2.Play();
		}
		else
		{
			sprayMainPsD1.gameObject.SetActive(false);
			sprayMainPsD2.gameObject.SetActive(false);
		}
		// Flamethrowers return here, so they never reach the pickaxe handling below.
		if (ToolTypes.tool == ToolTypes.ToolType.Flamethrowers)
		{
			RG.sound.PlaySound(SoundTypes.SoundType.FlamethrowerStart);
			sprayFire.Play();
			return;
		}
		switch (ToolTypes.tool)
		{
		case ToolTypes.ToolType.Pickaxe:
		case ToolTypes.ToolType.Axe:
		{
			// Starts as a miss; it is promoted only if the hovered pixel has colour. A sampled
			// colour (0.5,0.4,0.3) yields particles between (0.3,0.2,0.1) and (0.7,0.6,0.5).
			pickaxeStatus = PickaxeStatus.OutOfItem;
			sprayPickaxe.gameObject.transform.position = spraySplashesPs.gameObject.transform.position;
			sprayPickaxe.Play();
			ItemToClean itemToClean = RG.gm.levelManager.hoveredItemToClean;
			Color firstColor = Color.white;
			Color secondColor = Color.white;
			if (itemToClean != null && (bool)itemToClean.moldSr.sprite)
			{
				firstColor = itemToClean.GetColorOfHoveredPixel(itemToClean.shaderBufferAdd);
				// The top layer (shaderBufferAdd) wins when its alpha exceeds 0.5; otherwise the
				// main layer counts from alpha above 0.08.
				if (firstColor.a > 0.5f)
				{
					ParticleSystem.MainModule main = sprayPickaxe.main;
					main.startColor = new ParticleSystem.MinMaxGradient(new Color(firstColor.r - 0.2f, firstColor.g - 0.2f, firstColor.b - 0.2f), new Color(firstColor.r + 0.2f, firstColor.g + 0.2f, firstColor.b + 0.2f));
					pickaxeStatus = PickaxeStatus.FirstTopLayer;
				}
				else
				{
					secondColor = itemToClean.GetColorOfHoveredPixel(itemToClean.shaderBuffer);
					if (secondColor.a > 0.08f)
					{
						ParticleSystem.MainModule main = sprayPickaxe.main;
						main.startColor = new ParticleSystem.MinMaxGradient(new Color(secondColor.r - 0.2f, secondColor.g - 0.2f, secondColor.b - 0.2f), new Color(secondColor.r + 0.2f, secondColor.g + 0.2f, secondColor.b + 0.2f));
						pickaxeStatus = PickaxeStatus.SecondButMainLayer;
					}
				}
				// An axe with axePower above 0.5 becomes BothLayers whenever an item with a mold
				// sprite is hovered, even if neither alpha test passed.
				if (ToolTypes.tool == ToolTypes.ToolType.Axe && RG.gm.levelManager.axePower > 0.5f)
				{
					pickaxeStatus = PickaxeStatus.BothLayers;
				}
			}
			// On a miss the same sampling is repeated on the second entry of hoveredColoredItems,
			// if there is one.
			if (pickaxeStatus == PickaxeStatus.OutOfItem)
			{
				List<ItemToClean> hoveredColoredItems = RG.gm.levelManager.hoveredColoredItems;
				if (hoveredColoredItems.Count > 1)
				{
					itemToClean = hoveredColoredItems[1];
					if (itemToClean != null && (bool)itemToClean.moldSr.sprite)
					{
						firstColor = itemToClean.GetColorOfHoveredPixel(itemToClean.shaderBufferAdd);
						if (firstColor.a > 0.5f)
						{
							ParticleSystem.MainModule main = sprayPickaxe.main;
							main.startColor = new ParticleSystem.MinMaxGradient(new Color(firstColor.r - 0.2f, firstColor.g - 0.2f, firstColor.b - 0.2f), new Color(firstColor.r + 0.2f, firstColor.g + 0.2f, firstColor.b + 0.2f));
							pickaxeStatus = PickaxeStatus.FirstTopLayer;
						}
						else
						{
							secondColor = itemToClean.GetColorOfHoveredPixel(itemToClean.shaderBuffer);
							if (secondColor.a > 0.08f)
							{
								ParticleSystem.MainModule main = sprayPickaxe.main;
								main.startColor = new ParticleSystem.MinMaxGradient(new Color(secondColor.r - 0.2f, secondColor.g - 0.2f, secondColor.b - 0.2f), new Color(secondColor.r + 0.2f, secondColor.g + 0.2f, secondColor.b + 0.2f));
								pickaxeStatus = PickaxeStatus.SecondButMainLayer;
							}
						}
						if (ToolTypes.tool == ToolTypes.ToolType.Axe && RG.gm.levelManager.axePower > 0.5f)
						{
							pickaxeStatus = PickaxeStatus.BothLayers;
						}
					}
				}
			}
			ParticleSystem.EmissionModule emission = sprayPickaxe.emission;
			// A miss emits 250 particles per second, a hit 1200.
			emission.rateOverTime = ((pickaxeStatus == PickaxeStatus.OutOfItem) ? 250 : 1200);
			SoundTypes.SoundType soundType = SoundTypes.SoundType.Pickaxe;
			if (ToolTypes.tool == ToolTypes.ToolType.Axe)
			{
				// An axe plays miss or strike, plus an extra pickaxe sound when both layers are
				// hit.
				soundType = ((pickaxeStatus == PickaxeStatus.OutOfItem) ? SoundTypes.SoundType.AxeMiss : SoundTypes.SoundType.AxeStrike);
				if (pickaxeStatus == PickaxeStatus.BothLayers)
				{
					RG.sound.PlaySound(SoundTypes.SoundType.Pickaxe);
				}
			}
			else if (ToolTypes.tool == ToolTypes.ToolType.Pickaxe)
			{
				soundType = ((pickaxeStatus == PickaxeStatus.OutOfItem) ? SoundTypes.SoundType.PickaxeMiss : SoundTypes.SoundType.Pickaxe);
			}
			RG.sound.PlaySound(soundType);
			if (pickaxeStatus == PickaxeStatus.OutOfItem)
			{
				// A miss uses fixed grey particles, since no pixel colour was sampled.
				ParticleSystem.MainModule main = sprayPickaxe.main;
				main.startColor = new ParticleSystem.MinMaxGradient(new Color(0.33f, 0.33f, 0.33f), new Color(0.66f, 0.66f, 0.66f));
			}
			break;
		}
		}
	}

	public void EndSpray()
	{
		// Every emitter is stopped whatever was started, which is harmless for ones that are not
		// playing.
		spraySplashesPs.Stop();
		sprayMainPs.Stop();
		sprayMainPsD1.Stop();
		sprayMainPsD2.Stop();
		sprayMainBackAlt.Stop();
		spraySplashesMoldPs.Stop();
		RG.sound.StopCleanSound();
		sprayFire.Stop();
		sprayPickaxe.Stop();
		if (ToolTypes.tool == ToolTypes.ToolType.Flamethrowers)
		{
			RG.sound.StopSound(SoundTypes.SoundType.FlamethrowerStart);
			return;
		}
		switch (ToolTypes.tool)
		{
		case ToolTypes.ToolType.Pickaxe:
		case ToolTypes.ToolType.Axe:
			// Resets to None, distinct from the OutOfItem used during a swing.
			pickaxeStatus = PickaxeStatus.None;
			break;
		}
	}

	/// <summary>
	/// Triple mode depends on the level manager's isWashingMainMode, not on this component's
	/// isMainSpray.
	/// </summary>
	public static bool IsTripleTool()
	{
		if (ToolTypes.tool == ToolTypes.ToolType.PowerWashingHardTool)
		{
			return !RG.gm.levelManager.isWashingMainMode;
		}
		return false;
	}

	/// <summary>
	/// Called from Start and presumably on tool change; GetSprayInitColor must return at least two
	/// colours, used as the start-colour range.
	/// </summary>
	public void OnToolUpdate()
	{
		if (isLeafAltTool)
		{
			ParticleSystem.VelocityOverLifetimeModule velocityOverLifetime = sprayMainBackAlt.velocityOverLifetime;
			velocityOverLifetime.enabled = true;
		}
		else
		{
			ParticleSystem.MainModule main = sprayMainPs.main;
			List<Color> sprayInitColor = ToolTypes.GetSprayInitColor();
			main.startColor = new ParticleSystem.MinMaxGradient(sprayInitColor[0], sprayInitColor[1]);
			ParticleSystem.TrailModule trails = sprayMainPs.trails;
			trails.colorOverTrail = new ParticleSystem.MinMaxGradient(ToolTypes.SprayColorOverTrails());
			if (IsTripleTool())
			{
				ParticleSystem.MainModule mainD1 = sprayMainPsD1.main;
				mainD1.startColor = new ParticleSystem.MinMaxGradient(sprayInitColor[0], sprayInitColor[1]);
				ParticleSystem.MainModule mainD2 = sprayMainPsD2.main;
				mainD2.startColor = new ParticleSystem.MinMaxGradient(sprayInitColor[0], sprayInitColor[1]);
				ParticleSystem.TrailModule trailsD1 = sprayMainPsD1.trails;
				trailsD1.colorOverTrail = new ParticleSystem.MinMaxGradient(ToolTypes.SprayColorOverTrails());
				ParticleSystem.TrailModule trailsD2 = sprayMainPsD2.trails;
				trailsD2.colorOverTrail = new ParticleSystem.MinMaxGradient(ToolTypes.SprayColorOverTrails());
			}
		}
		// Each Vector3 is unpacked component-wise into maximum strength, radius or angle power,
		// and distance power.
		Vector3 leafSplashParameters = ToolTypes.GetLeafSplashParameters();
		leafMaxStrengthOfSplash = leafSplashParameters.x;
		leafSplashRadius = leafSplashParameters.y;
		leafDistFactorSplashPow = leafSplashParameters.z;
		Vector3 leafSprayParameters = ToolTypes.GetLeafSprayParameters();
		leafMaxSprayStrength = leafSprayParameters.x;
		leafAngleFactorPow = leafSprayParameters.y;
		leafDistFactorPow = leafSprayParameters.z;
	}

	private void EmitPulse()
	{
		// Without leaves there is nothing to push.
		if (GameManager.lm.leafManager.leafControllers.Count <= 0)
		{
			return;
		}
		Vector2 gunPosition = GameManager.lm.characterController.gunPosition;
		// Radius upgrades widen the splash radius by 42 units and the cone by 166.6667 degrees per
		// unit of increment.
		float splashRadius = leafSplashRadius + ToolTypes.GetToolRadiusUpgradeInc() * 42f;
		float sprayConeAngle = coneAngle + ToolTypes.GetToolRadiusUpgradeInc() * 166.6667f;
		foreach (LeafController leafController in GameManager.lm.leafManager.leafControllers)
		{
			Vector2 toLeaf = (Vector2)leafController.gameObject.transform.position - gunPosition;
			float angleToLeaf = Vector2.Angle(direction.normalized, toLeaf.normalized);
			Vector2 splashImpulse = Vector2.zero;
			// Splash pushes leaves away from the aim point with a strength that falls off by
			// squared distance. At half the splash radius the factor is 1-0.25 = 0.75 before the
			// power.
			if (leafMaxStrengthOfSplash > 0f && !isLeafAltTool)
			{
				float sqrDistanceToAim = (leafController.gameObject.transform.position - GameManager.aimPosition).sqrMagnitude;
				if (sqrDistanceToAim < splashRadius * splashRadius)
				{
					float splashFactor = Mathf.Clamp01(1f - sqrDistanceToAim / (splashRadius * splashRadius));
					splashFactor = Mathf.Pow(splashFactor, leafDistFactorSplashPow);
					splashImpulse = leafMaxStrengthOfSplash * splashFactor * (Vector2)(leafController.gameObject.transform.position - GameManager.aimPosition).normalized;
				}
			}
			// A leaf outside the cone or beyond aim range is skipped only if it got no splash
			// impulse.
			if (angleToLeaf > sprayConeAngle * 0.5f && splashImpulse == Vector2.zero)
			{
				continue;
			}
			float sqrDistanceToGun = toLeaf.sqrMagnitude;
			float playerToAimDistance = GameManager.lm.GetPlayerToAimDistance();
			if (sqrDistanceToGun > playerToAimDistance * playerToAimDistance && splashImpulse == Vector2.zero)
			{
				continue;
			}
			// Example: 50 units from the gun with aim distance 100 gives distanceFactor 0.5;
			// straight ahead gives cos 1; with both powers 1 and falloff 1 the strength is
			// max*0.5/1.5, a third of leafMaxSprayStrength.
			float distanceFactor = Mathf.Clamp01(1f - Mathf.Sqrt(sqrDistanceToGun) / playerToAimDistance);
			float angleFactor = Mathf.Cos(angleToLeaf * Mathf.Deg2Rad);
			float sprayStrength = leafMaxSprayStrength * Mathf.Pow(distanceFactor, leafDistFactorPow) * Mathf.Pow(angleFactor, leafAngleFactorPow);
			sprayStrength *= 1f / (1f + leafFalloff * (1f - distanceFactor));
			Vector2 linearImulse = direction.normalized * sprayStrength;
			// The alternate leaf tool pulls leaves toward the gun instead of pushing them.
			if (isLeafAltTool)
			{
				linearImulse = -linearImulse;
			}
			Vector2 impulse = linearImulse + splashImpulse;
			// Strength upgrades scale the impulse by 60 per unit for the leaf blowing tool and by
			// 4 for the others.
			impulse *= 1f + ToolTypes.GetToolStrengthUpgradeInc() * (float)((ToolTypes.tool == ToolTypes.ToolType.LeafBlowingTool) ? 60 : 4);
			leafController.ApplyWindImpulse(impulse);
		}
	}

	private void OnDrawGizmosSelected()
	{
		// Gizmos draw the aim-range circle and the cone edges, using the base coneAngle without
		// upgrades.
		if (!GameManager.lm)
		{
			return;
		}
		Gizmos.color = Color.cyan;
		float playerToAimDistance = GameManager.lm.GetPlayerToAimDistance();
		Vector2 gunPosition = GameManager.lm.characterController.gunPosition;
		Gizmos.DrawWireSphere(GameManager.lm.characterController.gunPosition, playerToAimDistance);
		Vector2 aimDirection = direction.normalized;
		Vector2 coneEdgeRight = Quaternion.Euler(0f, 0f, (0f - coneAngle) * 0.5f) * aimDirection;
		Vector2 coneEdgeLeft = Quaternion.Euler(0f, 0f, coneAngle * 0.5f) * aimDirection;
		Gizmos.DrawLine(gunPosition, gunPosition + coneEdgeRight * playerToAimDistance);
		Gizmos.DrawLine(gunPosition, gunPosition + coneEdgeLeft * playerToAimDistance);
	}

	private void CountSprayRadiusStrengthLerp()
	{
		// On a beaten level the last computed vector is kept.
		if (GameManager.lm.isBeaten)
		{
			return;
		}
		BalanceParameters balanceParameters = GameManager.instance.balanceParameters;
		float sprayFactor = GameManager.instance.levelManager.characterController.sprayRadius * distanceBetweenCharacterAndAimIn01;
		// Mathf.Lerp clamps t, so a powered value above 1 just gives the maximum radius.
		float radius = Mathf.Lerp(balanceParameters.constSprayParamRadiusMin, balanceParameters.constSprayParamRadiusMax, Mathf.Pow(sprayFactor * ToolTypes.GetToolRadiusMult() + ToolTypes.GetToolRadiusUpgradeInc(), balanceParameters.constSprayParamRadiusPow));
		float strength;
		// Zero factor means a zero spray radius or the aim on the gun: fixed strength 3 and a
		// shrunk radius. A radius of 35 becomes 28 on the fridge-door levels and 20 elsewhere.
		if (sprayFactor == 0f)
		{
			strength = 3f;
			switch (RG.gm.currentLevelType)
			{
			case LevelType.FridgeDoorBottom:
			case LevelType.FridgeDoorLift:
				radius /= 1.25f;
				break;
			default:
				radius /= 1.75f;
				break;
			}
		}
		else
		{
			strength = Mathf.Lerp(balanceParameters.constSprayParamStrengthMin, balanceParameters.constSprayParamStrengthMax, Mathf.Pow(sprayFactor, balanceParameters.constSprayParamStrengthPow));
			strength = (strength * ToolTypes.GetToolStrengthMult() + ToolTypes.GetToolStrengthUpgradeInc()) * GameManager.balance.strengthMult;
		}
		float lerp = Mathf.Lerp(balanceParameters.constSprayParamLerpMin, balanceParameters.constSprayParamLerpMax, Mathf.Pow(sprayFactor, balanceParameters.constSprayParamLerpPow));
		sprayRadiusStrengthLerp = new Vector3(radius, strength, lerp);
	}

	private void UpdateSprayParameters()
	{
		Vector2 sprayStart = GameManager.character.gunPosition + sprayStartPositionOffset;
		if (sprayMainPs.isPlaying)
		{
			ParticleSystem.ShapeModule shape = sprayMainPs.shape;
			// Spread in degrees is widened 1.5x for the hard tool and 5.5x for flamethrowers.
			float spread = ToolTypes.GetToolRadiusMult() * Mathf.Lerp(1f, 10f, GameManager.character.sprayRadius) + ToolTypes.GetToolRadiusUpgradeInc();
			if (ToolTypes.tool == ToolTypes.ToolType.PowerWashingHardTool)
			{
				spread *= 1.5f;
			}
			else if (ToolTypes.tool == ToolTypes.ToolType.Flamethrowers)
			{
				spread *= 5.5f;
			}
			// The arc spans 1.5*spread starting at rotation, so rotation = aim angle - 0.75*spread
			// centres it. Example: spread 4 gives arc 6 starting 3 degrees before the aim;
			// 57.29578 converts radians to degrees.
			shape.arc = spread * 1.5f;
			shape.rotation = new Vector3(0f, 0f, Mathf.Atan2(direction.y, direction.x) * 57.29578f - spread * 0.75f);
			if (IsTripleTool())
			{
				ParticleSystem.ShapeModule shapeD1 = sprayMainPsD1.shape;
				ParticleSystem.ShapeModule shapeD2 = sprayMainPsD2.shape;
				shapeD1.arc = spread * 1.5f;
				shapeD2.arc = spread * 1.5f;
				// Three points 120 degrees apart circle the aim point at tripleCurrentRadius, and
				// each emitter is aimed at one, replacing the centred rotation set above.
				float tripleAngleStep = MathF.PI * 2f / 3f;
				Vector2[] triplePoints = new Vector2[3];
				for (int i = 0; i < 3; i++)
				{
					float angle = tripleAngle + tripleAngleStep * (float)i;
					triplePoints[i] = (Vector2)GameManager.aimPosition + new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * tripleCurrentRadius;
				}
				Vector2 toFirstPoint = triplePoints[0] - sprayStart;
				toFirstPoint.Normalize();
				Vector2 toSecondPoint = triplePoints[1] - sprayStart;
				toSecondPoint.Normalize();
				Vector2 toThirdPoint = triplePoints[2] - sprayStart;
				toThirdPoint.Normalize();
				shape.rotation = new Vector3(0f, 0f, Mathf.Atan2(toFirstPoint.y, toFirstPoint.x) * 57.29578f);
				shapeD1.rotation = new Vector3(0f, 0f, Mathf.Atan2(toSecondPoint.y, toSecondPoint.x) * 57.29578f);
				shapeD2.rotation = new Vector3(0f, 0f, Mathf.Atan2(toThirdPoint.y, toThirdPoint.x) * 57.29578f);
				// At speed 600 a lifetime of distance*0.0017 carries particles about 1.02 times
				// the distance to their point.
				float lifetimePerDistance = 0.0017f;
				sprayMainPs.transform.position = sprayStart;
				ParticleSystem.MainModule main = sprayMainPs.main;
				main.startSpeed = 600f;
				main.startLifetime = Vector3.Distance(sprayStart, triplePoints[0]) * lifetimePerDistance;
				sprayMainPsD1.transform.position = sprayStart;
				ParticleSystem.MainModule mainD1 = sprayMainPsD1.main;
				mainD1.startSpeed = 600f;
				mainD1.startLifetime = Vector3.Distance(sprayStart, triplePoints[1]) * lifetimePerDistance;
				sprayMainPsD2.transform.position = sprayStart;
				ParticleSystem.MainModule mainD2 = sprayMainPsD2.main;
				mainD2.startSpeed = 600f;
				mainD2.startLifetime = Vector3.Distance(sprayStart, triplePoints[2]) * lifetimePerDistance;
			}
		}
		ParticleSystem.ShapeModule splashesShape = spraySplashesPs.shape;
		// Splash arcs are centred on the aim direction; the mold splash points backwards for the
		// alternate leaf tool.
		splashesShape.rotation = new Vector3(0f, 0f, Mathf.Atan2(direction.y, direction.x) * 57.29578f - splashesShape.arc * 0.5f);
		ParticleSystem.ShapeModule splashesMoldShape = spraySplashesMoldPs.shape;
		splashesMoldShape.rotation = new Vector3(0f, 0f, ((!isLeafAltTool) ? Mathf.Atan2(direction.y, direction.x) : Mathf.Atan2(0f - direction.y, 0f - direction.x)) * 57.29578f - splashesMoldShape.arc * 0.5f);
		ParticleSystem.MainModule splashesMoldMain = spraySplashesMoldPs.main;
		splashesMoldMain.startColor = new ParticleSystem.MinMaxGradient(GameManager.lm.colorPicker);
		ParticleSystem.EmissionModule emission = spraySplashesMoldPs.emission;
		// Mold splash density is the mold difference times 250 particles per second.
		emission.rateOverTime = GameManager.lm.moldDiffFromSelectedItemToClean * 250f;
		if (!IsTripleTool())
		{
			sprayMainPs.transform.position = sprayStart;
			ParticleSystem.MainModule main = sprayMainPs.main;
			main.startSpeed = 600f;
			float lineLengthMax = GameManager.lm.GetLineLengthMax();
			distanceBetweenCharacterAndAimIn01 = GameManager.lm.GetPlayerToAimDistance() / lineLengthMax;
			// This equals player-to-aim distance divided by 599.99805, about distance/speed, so
			// particles die near the aim; 300 units gives about 0.5 s.
			main.startLifetime = distanceBetweenCharacterAndAimIn01 / (599.99805f / lineLengthMax);
		}
		if (sprayFire.isPlaying)
		{
			// Sorting order 980 minus y draws lower fire in front; each frame there is a 2 percent
			// chance to spawn a fire at the fire renderer.
			firePsr.sortingOrder = 980 - (int)firePsr.gameObject.transform.position.y;
			if (UnityEngine.Random.Range(0f, 1f) > 0.98f)
			{
				SetFire(firePsr.gameObject.transform.position);
			}
		}
	}

	/// <summary>
	/// Clears every material flag from index 1, then enables only the hovered item's material, and
	/// only while the clean sound is PowerWashing; Update fades the values.
	/// </summary>
	private void OnItemToCleanChange()
	{
		Array values = Enum.GetValues(typeof(MaterialForSoundType));
		for (int i = 1; i < values.Length; i++)
		{
			materialForSoundEnabled[i] = false;
		}
		MaterialForSoundType materialForSoundType = MaterialForSoundType.None;
		if (RG.gm.levelManager.hoveredItemToClean != null)
		{
			materialForSoundType = RG.gm.levelManager.hoveredItemToClean.itemToCleanData.materialForSoundType;
		}
		if (materialForSoundType != MaterialForSoundType.None && currentCleanSoundType == CleanSoundTypes.CleanSoundType.PowerWashing)
		{
			materialForSoundEnabled[(int)materialForSoundType] = true;
		}
	}

	/// <summary>
	/// The spawned fire gets the same 980-minus-y layer as the fire particles.
	/// </summary>
	private void SetFire(Vector3 pos)
	{
		UnityEngine.Object.Instantiate(firePrefab, pos, Quaternion.identity).GetComponent<FireController>().SetLayer(980 - (int)pos.y);
	}
}
