/*
 * Keeps one TargetProvider per team and tells every other team's provider when a target is born or
 * dies, so each provider tracks the targets of opposing teams. RegisterDead raises
 * OnDeadRegistered before updating the providers, and that event is where PlayerStats counts
 * kills. Instance falls back to a scene search, and Awake removes duplicate components.
 */
using System;
using UnityEngine;

public class TargetManager : MonoBehaviour
{
    private static TargetManager _instance;
    
    public static TargetManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<TargetManager>();

            return _instance;
        }
    }
    
    public delegate void deadRegistered(Target target, PhotonPlayer killer);
    public event deadRegistered OnDeadRegistered;

    [Serializable]
    public struct TeamSettings
    {
        public Team Team;
        public TargetProvider Provider;
        public Int32 TargetsCount;
    }
    
    public TeamSettings[] Settings = new TeamSettings[2];
    
    /// <summary>
    /// Returns the provider of the first entry matching the team. A team with no entry, or whose
    /// entry has no provider, throws ArgumentException.
    /// </summary>
    public TargetProvider GetProvider(Team team)
    {
        TargetProvider provider = null;
        for (int i = 0; i < Settings.Length; i++)
        {
            if (Settings[i].Team == team)
            {
                provider = Settings[i].Provider;
                break;
            }
        }
        
        if (provider == null)
            throw new ArgumentException("No TargetProvider found for team: " + team);

        return provider;
    }

    public void RegisterBorn(Target target)
    {
        for (int i = 0; i < Settings.Length; i++)
        {
            TeamSettings t = Settings[i];
            // A target is added to each provider whose team differs from its own, so its own
            // team's entries never receive it.
            if(t.Team != target.Team)
                t.Provider.AddTarget(target);
        }
    }

    public void RegisterDead(Target target, PhotonPlayer killer)
    {
        if (OnDeadRegistered != null)
            OnDeadRegistered(target, killer);
        
        for (int i = 0; i < Settings.Length; i++)
        {
            TeamSettings t = Settings[i];
            if(t.Team != target.Team)
                t.Provider.RemoveTarget(target);
        }
    }

    public void Update()
    {
    }

    public void Awake()
    {
        if (Instance == null) 
            _instance = this;
        // Destroy(this) removes only this component, not its GameObject.
        if (Instance != this)
            Destroy(this);
    }

}
