/*
 * Stores a min/max colour pair and applies it to a particle system as a start colour picked
 * randomly between the two.
 */
using UnityEngine;

[System.Serializable]
public class PFXColourInfo
{
    public ParticleSystem sys;
    public Color minCol;
    public Color maxCol;
}

public class PFXRecolour : MonoBehaviour {

    [HideInInspector]
    public PFXColourInfo color;

    public void SetColours(Color _minCol, Color _maxCol)
    {
        // A zero-alpha colour leaves the stored value unchanged, so passing a clear _minCol
        // updates only maxCol.
        if (_minCol.a != 0)
        {
            color.minCol = _minCol;

        }
        if (_maxCol.a != 0)
        {
            color.maxCol = _maxCol;
        }

    }
    public void Recolour(ParticleSystem particle)
    {
        ParticleSystem.MainModule main = particle.main;
        // MainModule is a struct handle, but assigning through this copy still changes the
        // particle system.
        main.startColor = new ParticleSystem.MinMaxGradient(color.minCol, color.maxCol);
    }

}
