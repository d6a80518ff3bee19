/*
 * Lets the current piece be turned with a mouse drag and settles a piece when it lands, sharing
 * all game state through GameManager.instance. Update compares the press and release positions and
 * sets one rotation angle plus m_RotateControl on GameManager. OnCollisionEnter runs its work once
 * per block and only while m_pengzhuang is false. It removes the Rigidbody, plays a sound and a
 * particle effect, sets canDown and the wrong-placement UI, then moves currentBlock from
 * showBlocksList to removeBlocksList and sets up the next piece.
 */
using System.Collections.Generic;
using UnityEngine;

public class Blocks : MonoBehaviour
{
    private Vector3 MousePos;

    [HideInInspector]
    public int num = 0;

    /// <summary>
    /// Created on the first landing only, then destroyed by StopEff 1.2 seconds later.
    /// </summary>
    private ParticleSystem tempEff;//临时的特效

	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Only the current piece turns, and not while a piece is falling.
        if (GameManager.instance.currentBlock != this.gameObject || GameManager.instance.isDown)
            return;
        if (Input.GetMouseButtonDown(0))
            MousePos = Input.mousePosition;
        if (Input.GetMouseButtonUp(0))
        {
            // Example: press at (100,200) and release at (130,210) give dx=30 and dy=10, so the
            // horizontal case wins and jiaoduY becomes 30.
            float dx = Input.mousePosition.x - MousePos.x;
            float dy = Input.mousePosition.y - MousePos.y;
            // A drag longer than a few pixels turns the piece a quarter turn (30 a frame for three
            // frames): a mostly horizontal drag about y, a mostly vertical one about x.
            if (Mathf.Abs(dx) < 20 && Mathf.Abs(dy) < 20)
                return;
            // All three axes are cleared so that each drag sets exactly one axis and no angle from
            // an earlier drag remains.
            GameManager.instance.jiaoduX = 0;
            GameManager.instance.jiaoduY = 0;
            GameManager.instance.jiaoduZ = 0;
            if (Mathf.Abs(dx) > Mathf.Abs(dy))
                GameManager.instance.jiaoduY = dx > 0 ? 30 : -30;
            else
                GameManager.instance.jiaoduX = dy > 0 ? 30 : -30;
            GameManager.instance.m_RotateControl = true;
        }
	}

    Vector3 GetWorldPos(Vector2 screenPos)
    {
        var camera = Camera.main;
        // The depth is the z distance from the camera to the block, so the returned point lies in
        // the block's own z plane.
        return camera.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, Mathf.Abs(this.transform.position.z - camera.transform.position.z)));
    }

    void OnCollisionEnter(Collision collision)
    {
        // num makes each block react only to its first collision. Setting m_pengzhuang below then
        // stops every other block from reacting until that flag is cleared.
        if(num == 0)
        {
            if (!GameManager.instance.m_pengzhuang)
            {
                num++;
                GameManager.instance.collisionName = gameObject.name;    //存储碰撞对象名称
                if (this.gameObject.GetComponent<Rigidbody>())
                {
                    // Without its Rigidbody the block stays where it landed.
                    Destroy(this.gameObject.GetComponent<Rigidbody>());
                    if (GameManager.instance.isSoundOn)
                        GameManager.instance.PlayShortSound(4);

                    if (!tempEff)
                        tempEff = GameObject.Instantiate<ParticleSystem>(GameManager.instance.effectObj);
                    tempEff.transform.position = this.transform.position;

                    Invoke("StopEff", 1.2f);
                }

                // The clone gets only the sound and the effect and leaves game state unchanged.
                if (this.gameObject == GameManager.instance.cloneBlock)
                    return;


                if (GameManager.instance.currentBlock == null)
                    return;

                // A piece that comes to rest above y=6 blocks further drops. Otherwise drops are
                // allowed only when neither touch flag is set.
                if (GameManager.instance.currentBlock.transform.position.y > 6)
                    GameManager.instance.canDown = false;
                else if (!GameManager.instance.isTouched && !GameManager.instance.topTouched)
                    GameManager.instance.canDown = true;

                if (GameManager.instance.isTouched || GameManager.instance.topTouched)
                {
                    GameManager.instance.uiManager.wrongText.gameObject.SetActive(true);
                    GameManager.instance.uiManager.m_leftBtn.GetComponent<Animator>().SetBool("isWrong", true);
                }
                else
                {
                    GameManager.instance.uiManager.wrongText.gameObject.SetActive(false);
                    GameManager.instance.uiManager.m_leftBtn.GetComponent<Animator>().SetBool("isWrong", false);
                }
                GameManager.instance.isDown = false;
                GameManager.instance.m_pengzhuang = true;

                GameManager.instance.removeBlocksList.Add(GameManager.instance.currentBlock);
                GameManager.instance.showBlocksList.Remove(GameManager.instance.currentBlock);
                // Both branches do the same work, but when the list is empty currentBlock is also
                // cleared, which leaves no active piece.
                if (GameManager.instance.showBlocksList.Count > 0)
                {
                    GameManager.instance.isAddButton = 4;
                    GameManager.instance.initCurrentBlock();
                    GameManager.instance.InitTopList();
                }
                else
                {
                    GameManager.instance.isAddButton = 4;
                    GameManager.instance.initCurrentBlock();
                    GameManager.instance.InitTopList();
                    GameManager.instance.currentBlock = null;
                }
            }
        }
    }

    private void StopEff()
    {
        Debug.Log(tempEff);
        if (tempEff)
            Destroy(tempEff.gameObject);
    }
}
