/*
 * Runs one-off tweens on its GameObject: moving in, out or to a target, scale pulses, a number
 * count-up on a TextMesh, endless bobbing and swaying, and a pop-in/pop-out panel with a dimming
 * overlay. Each public entry point stores its parameters in fields and starts a coroutine through
 * TIMER that steps once per Global.FixedTime. Move-based calls, duang and Roll destroy this
 * component when they finish, so one instance serves one such animation. Fluctuate, Sway and
 * DuangDuang loop until the component is gone. Because the fields are shared, starting two
 * animations on one instance lets them overwrite each other's state.
 */
using UnityEngine;
using System.Collections;

public class Anim : MonoBehaviour {

    /// <summary>
    /// Captured in Awake. It is the origin for MoveIn and MoveTo and the destination for MoveOut.
    /// </summary>
    public Vector3 startPosition;

    /// <summary>
    /// Checked before isOut in Move, so a MoveTo end position wins over either in/out end.
    /// </summary>
    bool isMove;

    bool isOut;


    /// <summary>
    /// Set by DuangIn and cleared by DuangOut. DIn and DOut each stop as soon as this flag flips,
    /// so a later call interrupts an earlier one.
    /// </summary>
    bool isDuangIn;

    Vector3 speed;

    Vector3 speed0;

    Vector3 duangS1;

    Vector3 duangS2;

    Vector3 endPosition;

    float time;

    float duangT1;

    float duangT2;

    float rollT;

    float fspeed;

    float devAng;

    float devSize;

    int startN;

    int endN;

    TextMesh Tag;

    Vector3 startPos;

    Vector2 endDev;

    tk2dSprite ZheZhao;

    void Awake() {
        startPosition = transform.position;
        // Per-tick step that carries the object from its captured start to x=0,y=0 at its own
        // depth over 1/0.03 ticks; MoveIn divides it by t to fit the requested duration, and
        // MoveOut negates that to head back to the start.
        speed0 = (Vector3.forward * transform.position.z - startPosition) * Global.FixedTime;
    }

    void Start() {

    }
    /// <summary>
    /// Time is decremented before the check, so about t/FixedTime - 1 steps of speed run. The final
    /// snap then places the object exactly, hiding any accumulated drift.
    /// </summary>
    IEnumerator Move() {
        while (true) {
            time -= Global.FixedTime;

            if (time > 0) {

                transform.position += speed;

                yield return new WaitForSeconds(Global.FixedTime);
            } else {
                if (isMove) {
                    transform.position = endPosition;

                } else if (isOut) {
                    transform.position = startPosition;
                } else {
                    // Neither flag is set, so this is MoveIn, which ends at x=0, y=0 at the
                    // object's own depth.
                    transform.position = Vector3.forward * transform.position.z;
                }

                break;
            }
        }
    }

    public IEnumerator MoveIn(float t) {
   
        isOut = false;
        // Resetting here makes the move start from the captured origin even if the object was
        // moved after Awake.
        transform.position = startPosition;

        speed = speed0 / t;

        time = t;

        // An empty GameObject is handed to TIMER.Wait, then destroyed once the wait returns, along
        // with this component.
        GameObject wait = new GameObject();
        yield return TIMER.Wait(Move(), wait);
        Destroy(wait);
        Destroy(this);
    }

    public IEnumerator MoveOut(float t) {
        isOut = true;
        // Unlike MoveIn, the position is not reset, so the move starts wherever the object
        // currently is.
        speed = -speed0 / t;

        time = t;

        GameObject wait = new GameObject();
        yield return TIMER.Wait(Move(), wait);
        Destroy(wait);
        Destroy(this);
    }

    public IEnumerator MoveTo(Vector3 position, float t) {
        isMove = true;

        transform.position = startPosition;
        endPosition = position;

        // Each step covers FixedTime/(t+FixedTime) of the distance. For example, 10 units, t=0.1
        // and FixedTime 0.02 give 1.667 per step; the snap to endPosition covers what remains.
        speed = (position - startPosition) * Global.FixedTime / (t+Global.FixedTime);

        time = t;

        GameObject wait = new GameObject();
        yield return TIMER.Wait(Move(), wait);
        Destroy(wait);
        Destroy(this);
    }

    IEnumerator duang() {
        while(true) {
            if(duangT1>0) {
                duangT1-=Global.FixedTime;
                transform.localScale +=duangS1;
                yield return new WaitForSeconds(Global.FixedTime);
            } else if(duangT2>0) {
                duangT2-=Global.FixedTime;
                transform.localScale +=duangS2;
                yield return new WaitForSeconds(Global.FixedTime);

            } else {
                Destroy(this);

                break;
            }
        }
    }

    public void Duang(float mr, float er, float t1, float t2) {
        duangT1 = t1;
        duangT2 = t2;
        // Phase one grows the scale to mr times over t1, and phase two multiplies it by er over
        // t2. With scale 1, mr 1.2, t1 0.1 and FixedTime 0.02, each tick adds 0.04. With Duang(r,
        // t), er = 1/r, so phase two returns the scale to its starting value.
        duangS1 = transform.localScale*(mr-1)/t1*Global.FixedTime;
        duangS2 = transform.localScale*mr*(er-1)/t2*Global.FixedTime;
        TIMER.Do( duang());
    }

    public void Duang(float r, float t) {
        Duang(r, 1.0f / r, t, t);
    }

    void Roll() {
        if (rollT>0.05f) {
            // Adds the remaining gap divided by the remaining 0.05 slices, truncated to int. From
            // 0 to 100 with rollT 0.2, it adds 25, then (100-25)/0.15*0.05 = 25 again. The last
            // call writes endN exactly.
            startN += (int)((endN - startN) / rollT*0.05f);

            Tag.text = startN.ToString();
            TIMER.DoAfter(Global.FixedTime,Roll);
            rollT-=0.05f;
        } else {
            Tag.text = endN.ToString();
            Destroy(this);

        }
    }

    public void RollNumber(TextMesh tag,int sn, int en, float t) {
        rollT = t;
        startN = sn;

        endN = en;
        Tag = tag;

        TIMER.DoAfter(Global.FixedTime, Roll);
    }

    IEnumerator Fluctuate() {
        while(true) {
            // Unity's overloaded equality makes a destroyed component compare equal to null, which
            // ends the loop.
            if (this==null) {
                break;
            }
            // Reverses direction once the object is within 1 unit of |endDev| from its start. The
            // lerp factor (|dev.y|+2)*0.015 gives 0.09 for dev.y=4. If |dev| is 1 or less, the
            // threshold is at most 0, so the direction flips on every tick.
            if(Vector2.Distance(transform.position,startPos)>Vector2.Distance(endDev,Vector2.zero)-1) {
                endDev = -endDev;

            }
            transform.position = Vector3.Lerp(transform.position, startPos + (Vector3)endDev, (fspeed+2)*0.015f);
            yield return new WaitForSeconds(Global.FixedTime);
        }
    }

    public void Fluctuate(Vector2 dev) {
        startPos = transform.position;
        endDev = dev;
        fspeed = Mathf.Abs(dev.y);

        TIMER.Do(Fluctuate());
    }


    IEnumerator Sway() {
        while (true) {
            if (this==null) {
                break;
            }
            // DeltaAngle wraps z into -180..180. The target angle flips when the tilt comes within
            // 5 degrees of |devAng|.
            if(Mathf.Abs(Mathf.DeltaAngle(0, transform.eulerAngles.z))>Mathf.Abs(devAng)-5) {
                devAng = -devAng;
            }
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y, devAng), 0.03f);
            yield return new WaitForSeconds(Global.FixedTime);
        }
    }

    public void Sway(float dev) {
        devAng = dev;

        TIMER.Do(Sway());
    }

    IEnumerator DuangDuang() {
        while(true) {
            // A fresh Anim is needed for each pulse because Duang destroys its own component when
            // it finishes.
            gameObject.AddComponent<Anim>().Duang(devSize, 0.1f);
            yield return new WaitForSeconds(0.3f);
        }
    }

    public void DuangDuang(float dev) {
        devSize = dev;
        TIMER.Do(DuangDuang());
    }

    IEnumerator DIn() {
        // Starts from zero scale and a clear overlay. Each tick closes 60% of the remaining gap,
        // and once x reaches 0.99 the values snap to full.
        gameObject.SetActive(true);
        transform.localScale = Vector3.zero;
        ZheZhao.color = new Color(0, 0, 0, 0);
        gameObject.SetActive(true);
        while(true) {
            if(transform.localScale.x/1<0.99f) {
                if(isDuangIn) {
                    transform.localScale = Vector3.Lerp(transform.localScale,Vector3.one,0.6f);
                    ZheZhao.color = Color.Lerp(ZheZhao.color, new Color(0, 0, 0, 0.88235295f), 0.6f);
                    yield return new WaitForSeconds(Global.FixedTime);

                } else {


                    break;

                }
               
            } else {
                ZheZhao.color = new Color(0, 0, 0, 0.88235295f);
                transform.localScale = Vector3.one;
                break;
            }
        }
    }

    public void DuangIn() {
        if(ZheZhao==null) {
            // The overlay is created only once, one unit deeper than this object, and is reused on
            // later calls.
            GameObject zheZhao = Instantiate(Control.Instance.ZheZhao, Vector3.forward * (transform.position.z + 1), Quaternion.identity) as GameObject
                       ;
            ZheZhao = zheZhao.GetComponent<tk2dSprite>();
        }

        // ProtectBoard shares the overlay's depth and stays shown while the panel is in.
        Control.Instance.ProtectBoard.transform.position = Vector3.forward * (transform.position.z + 1);
        Control.Instance.ProtectBoard.SetActive(true);

        isDuangIn = true;

        TIMER.Do(DIn());


    }

    IEnumerator DOut() {
        transform.localScale = Vector3.one;
        ZheZhao.color = new Color(0, 0, 0, 0.88235295f);
        while (true) {
            if (transform.localScale.x / 1 > 0.01f) {
                if (!isDuangIn) {
                    transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, 0.6f);
                    ZheZhao.color = Color.Lerp(ZheZhao.color, new Color(0, 0, 0, 0), 0.6f);
                    yield return new WaitForSeconds(Global.FixedTime);

                } else {

                    break;

                }
            } else {
                ZheZhao.color = new Color(0, 0, 0, 0);
                transform.localScale = Vector3.zero;
                // The object is deactivated at the end; DIn reactivates it on the next DuangIn.
                gameObject.SetActive(false);

                break;
            }
        }

    }

    public void DuangOut() {

        if (ZheZhao == null) {
            GameObject zheZhao = Instantiate(Control.Instance.ZheZhao,new Vector3(0, 0, transform.position.z + 1),Quaternion.identity) as GameObject
                       ;
            ZheZhao = zheZhao.GetComponent<tk2dSprite>();
        }

        Control.Instance.ProtectBoard.SetActive(false);

        isDuangIn = false;

        TIMER.Do(DOut());
    }


}
