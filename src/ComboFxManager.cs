/*
 * Holds particle prefabs, sprites and a line material that combo effects read through this
 * singleton.
 */
using UnityEngine;

public class ComboFxManager : Singleton<ComboFxManager>
{

	public GameObject pointsParticles;
	public GameObject getPointsParticles;
	public GameObject DestroyTimerParticle;
	public ParticleSystem WinningComboParticles;
	public Sprite BlankCubeBig;
	public Sprite BlankCubeNormalSize;
	public Material ComboLineMat;
}
