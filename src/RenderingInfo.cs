/*
 * Groups a ship's sprite renderers and exhaust particles; the colour property tints every base and
 * upgrade sprite together.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

[System.Serializable]
public class RenderingInfo
{
    public List<SpriteRenderer> BaseRenderer;
    public List<SpriteRenderer> UpgradeRenderer;
    public List<ParticleSystem> exhausts;

    public Color baseColor
    {
        // Reads only the first base renderer, so an empty BaseRenderer list throws here.
        get { return BaseRenderer[0].color;}
        set
        {
            // Writes the same colour to every base and every upgrade sprite.
            for (int i = 0; i < BaseRenderer.Count; i++)
            {
                BaseRenderer[i].color = value;
            }
            
            for (int i = 0; i < UpgradeRenderer.Count; i++)
            {
                UpgradeRenderer[i].color = value;
            }
        }
    }
}
