using UnityEngine;

// The mold shader of the items to clean, run on the CPU: ShaderBuffer blits an item's dirt buffer through it every
// frame and sums the alpha that is left. While _IsFilling the buffer takes the mold sprite (_MoldedTex; the inverse
// mold, a garage toy's, whose mold sprite is the toy itself, takes the toy's shape in inverted colours). While _RM is
// 1 the spray washes the dirt off around the aim: by _Strength, softened by _SprayLerp towards the rim of _Rad,
// squeezed in height by _ShrinkSprayY, at three points around the aim in triple mode. Dirt the spray has left above
// _GrowThreshold grows back towards the mold by _GrowingSpeed a second; dirt washed below it stays washed.
// The tools' layers: flammable mold burns off only while _CurrentWeaponIsFlammable (the flamethrowers); a foamable
// item's mold washes off only where the detergent's foam lies (_FoamTex), but for the garage's toys (the inverse mold),
// which the base washer cleans; the foam is laid within _Rad towards its mask (_MaskTex) but never stands above the
// mold left under it (_MainMoldTex); the burnt layer starts clean, the flames scorch it towards _MoldedTex and any
// other tool washes it off.
public static class MoldShader
{
    enum Layer { Mold, Flammable, Foam, Burnt }

    public static readonly Shader mold = new Shader("Moldwasher/Mold", (material, source, destination) => Draw(material, source, destination, false, Layer.Mold));
    public static readonly Shader moldInv = new Shader("Moldwasher/MoldInv", (material, source, destination) => Draw(material, source, destination, true, Layer.Mold));
    public static readonly Shader moldFlammable = new Shader("Moldwasher/MoldFlammable", (material, source, destination) => Draw(material, source, destination, false, Layer.Flammable));
    public static readonly Shader foam = new Shader("Moldwasher/Foam", (material, source, destination) => Draw(material, source, destination, false, Layer.Foam));
    public static readonly Shader burnt = new Shader("Moldwasher/Burnt", (material, source, destination) => Draw(material, source, destination, false, Layer.Burnt));

    static void Draw(Material material, Texture source, RenderTexture destination, bool isInverse, Layer layer)
    {
        int width = destination.width;
        int height = destination.height;
        Texture molded = material.GetTexture(layer == Layer.Foam ? "_MaskTex" : "_MoldedTex");
        Texture foamOver = material.GetTexture("_FoamTex");
        Texture moldUnder = material.GetTexture("_MainMoldTex");
        bool isFilling = material.GetFloat("_IsFilling") > 0;
        bool isFlames = material.GetFloat("_CurrentWeaponIsFlammable") == 1;
        // The flammable layer is touched by the spray only while the weapon is a flamethrower.
        bool isRemoving = material.GetFloat("_RM") == 1 && (layer != Layer.Flammable || isFlames);
        // what the spray brings the layer to: the foam and the scorch towards their mask, the rest away
        bool isLaying = layer == Layer.Foam || layer == Layer.Burnt && isFlames;

        float radius = material.GetFloat("_Rad");
        float strength = Property(material, "_Strength", 1f);
        float sprayLerp = Property(material, "_SprayLerp", 0.1f);
        float shrinkY = Property(material, "_ShrinkSprayY", 1f);
        float growThreshold = material.GetFloat("_GrowThreshold");
        float grow = material.GetFloat("_GrowingSpeed") * Time.deltaTime;

        // _MouseX and _MouseY carry ShaderBuffer's -192 and +108 and are taken from the item's centre
        Vector2 aim = new Vector2(material.GetFloat("_MouseX") + 192f + width * 0.5f, material.GetFloat("_MouseY") - 108f + height * 0.5f);
        Vector2[] points = { aim };
        if (material.IsKeywordEnabled("UNITY_TOOL_TRIPPLE_MODE_ENABLED"))
        {
            float tripleRadius = material.GetFloat("_TripleRadius");
            float baseAngle = material.GetFloat("_TripleBaseAngle");
            points = new Vector2[3];
            for (int i = 0; i < 3; i++)
            {
                // Three points 120° apart on a circle of _TripleRadius, starting at
                // _TripleBaseAngle.
                float angle = baseAngle + Mathf.PI * 2f / 3f * i;
                points[i] = aim + new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * tripleRadius;
            }
        }

        Color[] buffer = source.pixels;
        Color[] result = destination.pixels;
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                Color moldColor = Sample(molded, x, y, width, height);
                if (isInverse)
                {
                    moldColor = new Color(1f - moldColor.r, 1f - moldColor.g, 1f - moldColor.b, moldColor.a);
                }

                if (isFilling)
                {
                    // Filling overwrites the buffer with the mold, ignoring what it held.
                    result[y * width + x] = moldColor;
                    continue;
                }

                // A buffer of another size reads as empty, so the layer starts from clear.
                Color color = buffer.Length == result.Length ? buffer[y * width + x] : Color.clear;
                // Regrowth is capped at the mold's alpha. Example: _GrowingSpeed 0.5 at 0.02 s a
                // frame adds 0.01 a frame.
                if (grow > 0 && color.a > growThreshold && color.a < moldColor.a)
                {
                    color.a = Mathf.Min(moldColor.a, color.a + grow);
                }

                // With a foam texture, the normal mold is sprayed only where foam alpha exceeds
                // 0.015. The inverse mold ignores foam.
                if (isRemoving && radius > 0 && (foamOver == null || isInverse || Sample(foamOver, x, y, width, height).a > 0.015f))
                {
                    foreach (Vector2 point in points)
                    {
                        // y is scaled by _ShrinkSprayY. With radius 10 and 2, a pixel 6 above the
                        // aim lies at 12 and is missed.
                        float distance = new Vector2(x + 0.5f - point.x, (y + 0.5f - point.y) * shrinkY).magnitude;
                        if (distance < radius)
                        {
                            color = isLaying ? new Color(moldColor.r, moldColor.g, moldColor.b, color.a) : color;
                            // Weight strength·sprayLerp·(1 − d/r): 0.1 a frame at the centre with
                            // defaults, 0 at the rim. Overlapping triple points apply one after
                            // another.
                            color.a = Mathf.Lerp(color.a, isLaying ? moldColor.a : 0f, strength * sprayLerp * (1f - distance / radius));
                        }
                    }
                }

                if (moldUnder != null)
                {
                    // The result never exceeds the alpha of the mold beneath.
                    color.a = Mathf.Min(color.a, Sample(moldUnder, x, y, width, height).a);
                }

                result[y * width + x] = color;
            }
        }
    }

    // the texel of a texture of another size at the buffer's pixel
    static Color Sample(Texture texture, int x, int y, int width, int height) => texture == null || texture.width == 0 ? Color.clear : texture.pixels[y * texture.height / height * texture.width + x * texture.width / width];

    // a property the caller never set has the shader's default
    static float Property(Material material, string name, float defaultValue) => material.HasProperty(name) ? material.GetFloat(name) : defaultValue;
}
