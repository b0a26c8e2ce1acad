/*
 * Holds a hero's ragdoll parts and turns them into loose debris on death. SetOnDead moves break
 * points and hinge pieces under the scene's BodyPieceParents object and disables their hinges. It
 * also gives the head and body their own Rigidbody2D. SetTopArmPiece attaches both arms to a
 * rigidbody only while the body is alive.
 */
using UnityEngine;
using EZ_Pooling;

public enum HeroType
{
	Normal,
	Rich,
	Sausage,
	Magician,
	KingKong
}

public enum isMultiple
{
	normal,
	multiple
}
public class BodyStats : MonoBehaviour {
	public HingeJoint2D[] hinges;
	public string ChangedLayer;
	public HingeJoint2D LArmPiece;
	public HingeJoint2D RArmPiece;
	public Transform[] breakPoint;
	public Transform Head;
	public Transform Body;
	public ParticleSystem BoosterParticle;
	public ParticleSystem[] MultipleBoosterParticle;
	public isMultiple ismultiple;
    bool isDeadBody;
    public Transform GarbageParent;
    public HeroType myType;

    void OnEnable()
    {
        // Reset on every enable so a body reused from the pool starts alive; the lookup throws if
        // no BodyPieceParents object exists.
        isDeadBody = false; 
        GarbageParent = GameObject.Find("BodyPieceParents").transform;
    }
	public void SetOnDead(){
        isDeadBody = true;
        if (GarbageParent == null)
        {
            GarbageParent = GameObject.Find("BodyPieceParents").transform;
        }
        // Done before any piece is reparented, so the recursive layer change still reaches every
        // part while it hangs under this transform.
        GameManager.ChangeLayersRecursively(this.transform, ChangedLayer);
        if (Head.GetComponent<Rigidbody2D>() == null)
        {
            Head.gameObject.AddComponent<Rigidbody2D>();
        }
        if (Body.GetComponent<Rigidbody2D>() == null)
        {
            Body.gameObject.AddComponent<Rigidbody2D>();
        }
        for (int i = 0; i < breakPoint.Length; i++)
        {
            breakPoint[i].transform.parent = GarbageParent;
        }
        for (int i = 0; i < hinges.Length; i++)
        {
            hinges[i].gameObject.transform.parent = GarbageParent;
            // Clearing the connection and disabling the hinge lets each piece fall freely instead
            // of staying pinned to the body.
            hinges[i].connectedBody = null;
            hinges[i].enabled = false;
        }
        transform.parent = null;
	}

	public void SetTopArmPiece(Rigidbody2D rig){
        if (!isDeadBody)
        {
            LArmPiece.connectedBody = rig;
            RArmPiece.connectedBody = rig;
        }
	}
}
