using UnityEngine;
using PigeonCoopToolkit.Effects.Trails;

/// <summary>
/// A pair of characters: their models, animators, trails, death effect colours, sounds and rarity.
/// </summary>
[System.Serializable]
public class GameSkin
{
    public string name;
    public RarityLevel rarity;

    public GameObject player1Model;
    public GameObject player2Model;
    public RuntimeAnimatorController playerAnimatorController;
    public RuntimeAnimatorController playerAnimatorController2;
    public SmoothTrail playerTrail;
    public SmoothTrail playerTrail2;

    // Min and max colours of each player's death effect, for PFXRecolour.
    public Color[] player1Color = new Color[2];
    public Color[] player2Color = new Color[2];

    // Sound names; the "2" ones are player 2's.
    public string death, death2;
    public string land, land2;
    public string jump, jump2;
    public string exert, exert2;
    public string impact, impact2;
    public string pain, pain2;
}
