using UnityEngine;

// The tools: the wheel of tools, the mold highlight's icon, the flame and the splashes at the aim with the fire the
// flamethrowers leave, the throw of the pickaxe and the axe, the tools' mold layers, and the items only one tool cleans.
public static partial class SceneBuilder
{
    static void BuildTools(GameManager gm)
    {
        LevelManager lm = gm.levelManager;
        HudManager hud = gm.hudManager;

        // the wheel opens at the middle of the screen; a sector is picked by the cursor's angle around it
        ActionWheel wheel = hud.wheelOfTools;
        wheel.spriteRenderer = wheel.gameObject.AddComponent<SpriteRenderer>();
        wheel.spriteRenderer.sprite = Blank(96, 96);
        // the level starts with the washer, whose icon the HUD shows before any switch
        hud.toolIcon.sprite = ((SpriteCollections)shared[typeof(SpriteCollections)]).toolSprites[0];
        // the mold highlight's cooldown shows beside the tool's icon
        lm.highlightMoldSr = Sr("HighlightMold", hud.toolIcon.transform.parent, Blank(12, 12), 0f, 20f);

        SprayController spray = lm.sprayController;
        Transform aim = spray.sprayEndPoint.transform;
        spray.spraySplashesPs = Add<ParticleSystem>("SpraySplashes", aim);
        spray.sprayFire = Add<ParticleSystem>("SprayFire", aim);
        spray.firePsr = spray.sprayFire.gameObject.AddComponent<ParticleSystemRenderer>();
        spray.firePrefab = Prefab(Go("Fire")).AddComponent<FireController>().gameObject;
        // the thrown pickaxe or axe flies back to the hand in a quarter of a second
        lm.characterController.throwToolSpeed = 4f;

        ItemToClean item = lm.itemToCleanManager.itemToCleanPrefab.GetComponent<ItemToClean>();
        item.moldFlammableMaterialExample = new Material(MoldShader.moldFlammable);
        item.foamMaterialExample = new Material(MoldShader.foam);
        item.burntMaterialExample = new Material(MoldShader.burnt);

        foreach (ItemToCleanData data in Resources.LoadAll<ItemToCleanData>("ItemsToCleanData"))
        {
            // the cookies give way only to the pickaxe and the axe (LevelAPackageOfCookies asks for them): a hard crust
            // over the mold
            if (data.uniqueName.StartsWith("Cookie"))
            {
                data.forPickaxeOnly = true;
                data.moldAdditionalSprite = Blank(64, 64);
            }

            // the frozen things and the juice glass burn clean: the flamethrowers' reach is widened on them (ItemToClean)
            data.isFlammable = data.uniqueName.StartsWith("Frz") || data.uniqueName == "GlassJuice";
        }
    }
}
