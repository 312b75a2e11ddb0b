/*
 * Keeps one shadow object per particle slot of the attached particle system and places each shadow
 * under its particle every frame. Start sizes both arrays to maxParticles, then builds shadows at
 * once or after ResManager loads the shadow asset; Update does nothing until shadowObj is set.
 */
using UnityEngine;

public class bulletShellAction : MonoBehaviour {
	public	Object				shadowObj;
	private	ParticleSystem.Particle[]	particles;
	private	GameObject[]		shadows;
	private	string		shadowPath = "bulletCaseShadow";

	// Use this for initialization
	void Start () {
		this.shadows = new GameObject[ particleSystem.maxParticles ];
		this.particles = new ParticleSystem.Particle[ particleSystem.maxParticles ];
		if( this.shadowObj == null )
		{
			ResManager.instance.load( shadowPath, this.loadShadowFinish );
		}
		else
		{
			createShadows();
		}
	}

	void createShadows()
	{
		for( int i = 0 ; i < this.shadows.Length ; ++ i )
		{
			shadows[ i ] = Instantiate( shadowObj ) as GameObject;
			shadows[ i ].transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f ) * 0.2f;
			shadows[ i ].SetActive( false );
		}
	}
	// Update is called once per frame
	void Update () {
		if( this.shadowObj == null )
			return ;
		int	pnum = particleSystem.GetParticles( particles );
		for( int i = 0 ; i < shadows.Length ; ++ i )
		{
			shadows[ i ].SetActive( false );
		}
		for( int i = 0; i < pnum ; ++ i )
		{
			Vector3 pos = particles[ i ].position;
			// Shadows hide once remaining lifetime falls below a third of start lifetime, e.g.
			// start 3.0, remaining 0.9: 3.0 > 2.7, so hidden.
			if( particles[ i ].startLifetime > particles[ i ].lifetime * 3.0f )
			{
				shadows[ i ].SetActive( false );
				continue;
			}
			shadows[ i ].SetActive( true );
			// Particles above 0.05 get a shadow at fixed height 0.1; lower ones get it 0.05
			// beneath them.
			if(	pos.y > 0.05f )
			{
				shadows[ i ].transform.position = new Vector3( pos.x, 0.1f, pos.z );
			}
			else
			{
				shadows[ i ].transform.position = new Vector3( pos.x, pos.y - 0.05f, pos.z );
			}
			shadows[ i ].transform.eulerAngles = new Vector3( -90.0f, -particles[ i ].rotation, 0 );
		}
	}

	protected void loadShadowFinish( object asset, object param )
	{
		this.shadowObj = asset as Object;
		createShadows();
	}
}
