using UnityEngine;
using Rewired;
public class GotMask : MonoBehaviour
{
    public RuntimeAnimatorController maskedAnimator;     // drag and drop the masked standing animator of the character
    private RuntimeAnimatorController currentAnimator;  // animator of the current form
    private Animator _animator;
    public bool hasMask;                                 // Used to store wheter the character has a mask or not
    public GameObject MaskLostObject;
    public bool testMaskDrop=false;

    // Use this for initialization
    void Start()
    {
        // Needs an Animator on this object or a child; Start throws otherwise.
        _animator = gameObject.GetComponentInChildren<Animator>();          // the visual part of the characther is inside a separate "visual" gameobject
        // Keeps the unmasked controller so it can be restored when the mask is lost.
        currentAnimator = _animator.runtimeAnimatorController;              // saves in memory the current (regular) animator;
    }

    // Update is called once per frame
    void Update()
    {
    }
    
    public void GiveMask(bool isWinner)
    {
        if (isWinner && HighestRoundScore() > 0)
        {
            _animator.runtimeAnimatorController = maskedAnimator;
            hasMask = true;
        }
        else if (hasMask)
        {
            LooseMaskObject();
        }
    }

    // This checks the score for each player, and returns the highest one
    private int HighestRoundScore()
    {
        // Starts at -1 so a score of zero still counts as highest. With no players the result
        // stays -1.
        int highestRoundScore = -1;
        // Assumes roundScoreForPlayers has at least as many entries as playersInstance.
        for (int i = 0; i < Singleton<PlayerManager>.Instance.playersInstance.Length; i++)
        {
            if (Singleton<ScoreManager>.Instance.roundScoreForPlayers[i] > highestRoundScore)
                highestRoundScore = Singleton<ScoreManager>.Instance.roundScoreForPlayers[i];
        }

        return highestRoundScore;
    }

    public void LooseMaskObject()
    {
        _animator.runtimeAnimatorController = currentAnimator;
        hasMask = false;
        Instantiate(MaskLostObject, transform.position, Quaternion.identity);
    }
}
