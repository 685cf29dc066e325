/*
 * Spawns particle prefabs by name from per-character lists and removes them after a set time.
 * PlayFX picks the list for the given player name, looks for the entry named playerName + "_" +
 * animName and hands it to InstantiateParticles, which places, orients and schedules destruction
 * of a copy.
 */
using UnityEngine;

public class FXManager : Singleton<FXManager>
{
    public GameObject[] Common;
    public GameObject[] FatMaxk;
    public GameObject[] Asimovich;
    public GameObject[] TheInvisibleMan;
    public GameObject[] WilburDoe;

    public ParticleSystem[] FxListSource;
    
    public GameObject DashHarvestFX;
    public GameObject FrozenFx;
    public GameObject MonsterTransformFx;
    public GameObject EndOfComboLink;


    public void PlayFX(string playerName, string animName, float duration, Vector3 pos, float rotation, bool flip)
    {
        switch (playerName)
        {
            case "FatMaxk":
                // An empty list ends the call; when no entry matches the composed name the loop
                // finishes and nothing spawns. For example, player "Asimovich" with anim "Jump"
                // looks for an entry named Asimovich_Jump.
                if (FatMaxk.Length <= 0)
                    return;
                for (int i = 0; i < FatMaxk.Length; i++)
                {
                    if (FatMaxk[i].name == playerName + "_" + animName)
                    {
                        InstantiateParticles(FatMaxk[i], duration, pos, rotation, flip);
                        break;
                    }
                }
                break;
            case "Asimovich":
                if (Asimovich.Length <= 0)
                    return;
                for (int i = 0; i < Asimovich.Length; i++)
                {
                    if (Asimovich[i].name == playerName + "_" + animName)
                    {
                        InstantiateParticles(Asimovich[i], duration, pos, rotation, flip);
                        break;
                    }
                }
                break;
            case "TheInvisibleMan":
                if (TheInvisibleMan.Length <= 0)
                    return;
                for (int i = 0; i < TheInvisibleMan.Length; i++)
                {
                    if (TheInvisibleMan[i].name == playerName + "_" + animName)
                    {
                        InstantiateParticles(TheInvisibleMan[i], duration, pos, rotation, flip);
                        break;
                    }
                }
                break;
            case "WilburDoe":
                if (WilburDoe.Length <= 0)
                    return;
                for (int i = 0; i < WilburDoe.Length; i++)
                {
                    if (WilburDoe[i].name == playerName + "_" + animName)
                    {
                        InstantiateParticles(WilburDoe[i], duration, pos, rotation, flip);
                        break;
                    }
                }
                break;
            case "Common":
                if (Common.Length <= 0)
                    return;
                for (int i = 0; i < Common.Length; i++)
                {
                    if (Common[i].name == playerName + "_" + animName)
                    {
                        InstantiateParticles(Common[i], duration, pos, rotation, flip);
                        break;
                    }
                }
                break;
            // Any other name also searches the FatMaxk list, still with the unknown name as
            // prefix, so a match needs an entry in FatMaxk named after that player.
            default:
                if (FatMaxk.Length <= 0)
                    return;
                for (int i = 0; i < FatMaxk.Length; i++)
                {
                    if (FatMaxk[i].name == playerName + "_" + animName)
                    {
                        InstantiateParticles(FatMaxk[i], duration, pos, rotation, flip);
                        break;
                    }
                }
                break;
        }

    }

    void InstantiateParticles(GameObject toSpawn, float duration, Vector3 pos, float rotation, bool flip)
    {
        // Instantiate returns an Object, hence the cast; position and rotation of the copy are
        // overwritten right after.
        GameObject particles = (GameObject)Instantiate(toSpawn);
        particles.transform.position = pos;

        // flip turns the copy 180 degrees around Y to mirror it, while rotation always goes on the
        // Z axis; for example flip true with rotation 45 gives Euler (0, 180, 45).
        if (flip == true)
        {
            particles.transform.rotation = Quaternion.Euler(0f, 180f, rotation);
        }
        else if (flip == false)
        {
            particles.transform.rotation = Quaternion.Euler(0f, 0f, rotation);
        }

        // Destroy with a delay of duration seconds removes the copy on its own, so callers keep no
        // reference to it.
        Destroy(particles, duration);

    }

}
