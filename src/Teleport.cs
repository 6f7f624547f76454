using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class Teleport : ActiveObject, IAreaEffect 
{
	public GameObject portalAppearPrefab;
    public GameObject portalSpawnPointEffect;

    internal Coordinates teleportTo;
    private bool didInit;
    private bool ignoreNextEnter;
    internal bool isInGasRange;

    private List<Enemy> enemies = new List<Enemy>();

    private static Teleport[] teleports;
    private SpriteRenderer[] renderers;


    void Start()
    {
        if( !didInit ) { Init(); }
    }

    bool _isActive = true;
    internal bool IsActive
    {
        get
        {
            return _isActive;
        }
        set
        {
            _isActive = value;
            
            // Switching on is refused while the teleporter is in gas range or any enemy stands in
            // it, so it stays off until both clear.
            if( _isActive && ( isInGasRange || enemies.Count > 0 ) )
            {
                _isActive = false;
                return;
            }
        }
    }

    #region IAreaEffect functionality
    public void OnAreaEnter( Character c )
    {
        // This branch only records the enemy and switches off; the IsActive check below then
        // returns, so enemies are never moved.
        if( c is Enemy )                                            // Enemies (ignoring projectils) can't trigger teleport, so we 1. add them a list fo enemies
        {
            Enemy e = c as Enemy;                                   // add them
            if ( !enemies.Contains(e) )
            {
                enemies.Add(e);
            }
            if ( IsActive )
            {
                IsActive = false;                                   // and 2. deactivate the teleporter so the enemy can exit fist
            }
        }
        else if( c is Player && c.isDying ) { return; }    // If the the character is the player, but that player is dying (in case of gas for example) then don't teleport.

		if( !IsActive ) { return; }

		// The character appears inside the destination teleporter's area, so that teleporter skips
		// this one enter instead of sending it back.
		if( ignoreNextEnter )                                       // If this tranporter is on the "ignore enter to prevent looping" state, then don't teleport the character.
        {
			ignoreNextEnter = false;
			return;
		}

		// Nothing happens while the destination cell still holds ground.
		if( Level.Ground( teleportTo ) != null ) { return; }        // Don't teleport to a level in which there's still ground.

        c.UpdatePosition( teleportTo.ToPos() );                     // Set the characters position to the teleport to position

        var p = Instantiate( portalAppearPrefab );                  // Instantiate a portal appear particle
		p.transform.position = teleportTo.ToPos();                  // put it at the tp position, as assign the character to be teleported to the portal particle as an animaton state behaviour will teleport the
		p.GetComponent<Animator>().GetBehaviour<PortalAppearStateBehaviour>().teleportingCharacter = c;
        // The character stays inactive until the portal animation re-enables it.
        c.gameObject.SetActive( false );                            // The portal appear animation will re-activate the character after playing the warp in animation.

        foreach( var t in teleports )                               // Find any teleport places that have an identical location ..
        {
            // Grid cells are compared, not world positions, and only the first teleporter on that
            // cell is flagged.
            if( new Coordinates( t.transform.position ) == teleportTo )
            {
                t.ignoreNextEnter = true;                           // ..and set "ignore next" on it to prevent looping
                break;
            }
        }

        // If the character to be teleported is the player, then do the following.
        Player p2 = c as Player;
        if( p2 != null )
        {
            GameManager.IsPaused = true;                     // Pause the game at the start of the teleport.
            GameReferences.Instance.camera.IsTeleporting = true;
            GameAudio.Instance.PlayTeleportEnter();
        }
    }

    public void OnAreaExit( Character c )
    {
        if( c is Enemy )
        {
            enemies.Remove( c as Enemy );   // Remove an enemy if he leaves this teleporters enter area, and then activate this teleporter.
            // The setter keeps it off while other enemies or gas remain.
            IsActive = true;
        }
    }
    #endregion

    /// <summary>
    /// The first Start caches every teleporter in the scene and marks them all, so later Starts
    /// skip the search.
    /// </summary>
    static void Init()
	{
		teleports = GameObject.FindObjectsOfType<Teleport>();
        foreach( var t in teleports )
        {
            t.didInit = true;
        }
	}

    public override void Initialize( Model.Object myModel )
    {
         var teleportModel = (Model.Teleport)myModel;
        this.teleportTo = teleportModel.teleportToPos;

        var particle = Instantiate( portalSpawnPointEffect, teleportTo.ToPos(), Quaternion.identity );

        // teleportStyle is an index and must be within teleportStyles.
        var graphic = Instantiate( Level.Instance.graphicsSet.teleportStyles[ teleportModel.teleportStyle ], transform );
        graphic.transform.localPosition = Vector3.zero;
        renderers = GetComponentsInChildren<SpriteRenderer>();
    }
}
