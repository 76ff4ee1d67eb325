/*
 * Draws many sprites through a single ParticleSystem by turning each PartSp into a particle whose
 * texture-sheet frame, colour, position, rotation and size come from its fields. PartSprites
 * registers each distinct sprite once in the system's texture sheet and hands out frame indexes.
 * Every Update rebuilds the particle array from fragParts and replaces the system's particles with
 * it. Callers create entries through CreateSp, set their fields, and remove them with RemoveSp.
 */
using System.Collections.Generic;
using UnityEngine;

public class PartSp
{
    public PartSprites sys;
    private Sprite sp;
    public int frame;
    public Vector3 pos;
    public float rot;
    public Vector3 scale;
    public Color c = new Color(1, 1, 1, 1);

    public ParticleSystem.Particle particle;

    public void SetSprite(Sprite _sp)
    {
        this.sp = _sp;
        // Registers the sprite with the owning system if it is new, so sys must already be set, as
        // CreateSp does.
        this.frame = sys.GetSpInd(sp);
    }

    public void UpdateParticle()
    {
        // Texture sheet frame is chosen from remaining lifetime over a start lifetime of 1; the
        // 0.5 puts it mid-slot. E.g. frame 2 of 4 sprites gives 1-2.5/4 = 0.375.
        particle.remainingLifetime = 1f - (frame + 0.5f) / sys.ps.textureSheetAnimation.spriteCount;
        particle.startColor = c;
        particle.position = pos;
        particle.rotation = rot;
        // Size is relative to the first registered sprite's pixel width; e.g. a constant of 64,
        // scale 1 and 32 pixels per unit give a size of 2.
        particle.startSize3D = sys.CONSTANT_PIXEL_SIZE * this.scale / sp.pixelsPerUnit;
    }
}

public class PartSprites : MonoBehaviour
{
    public List<PartSp> fragParts = new List<PartSp>();
    public ParticleSystem ps;

    [HideInInspector]
    public float CONSTANT_PIXEL_SIZE;

    List<ParticleSystem.Particle> temp = new List<ParticleSystem.Particle>();
    Dictionary<Sprite, int> dic_sprite = new Dictionary<Sprite, int>();

    public PartSp CreateSp()
    {
        PartSp fp = new PartSp();
        fragParts.Add(fp);

        fp.particle = new ParticleSystem.Particle();
        // UpdateParticle's frame formula relies on this start lifetime of 1.
        fp.particle.startLifetime = 1;

        fp.sys = this;

        return fp;
    }

    public void RemoveSp(PartSp psp)
    {
        this.fragParts.Remove(psp);
    }

    public void Clear()
    {
        this.fragParts.Clear();
        this.dic_sprite.Clear();
        // Removes sprites from the front until the sheet is empty, keeping it in step with the
        // cleared dictionary.
        for (int n = ps.textureSheetAnimation.spriteCount; n > 0; --n)
        {
            ps.textureSheetAnimation.RemoveSprite(0);
        }
    }

    public int GetSpInd(Sprite sp)
    {
        if(!dic_sprite.ContainsKey(sp))
        {
            // The new index equals the count before adding, so indexes run 0, 1, 2 in registration
            // order.
            dic_sprite.Add(sp, dic_sprite.Keys.Count);
            ps.textureSheetAnimation.AddSprite(sp);
        }
        // CONSTANT_PIXEL_SIZE follows the width of the only registered sprite and is reassigned on
        // each call while just one exists.
        if(dic_sprite.Keys.Count == 1)
        {
            CONSTANT_PIXEL_SIZE = sp.rect.width;
        }
        return dic_sprite[sp];
    }

    void Update()
    {
        if(fragParts.Count > 0)
        {
            temp.Clear();
            for(int i=0; i<fragParts.Count; i++)
            {
                var fp = fragParts[i];
                fp.UpdateParticle();

                temp.Add(fp.particle);
            }
            // Particles are rebuilt each frame, so changes to PartSp fields show on the next
            // Update.
            ps.SetParticles(temp.ToArray(), temp.Count);
        }
        else
        {
            // With no entries, the system is cleared so stale particles do not stay visible.
            ps.Clear();
        }
    }
}
