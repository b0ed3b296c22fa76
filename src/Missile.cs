using UnityEngine;

/// <summary>
/// Projectile whose behaviour is picked by m_Type. Only LinearMotion does anything, both when it is
/// created and each frame.
/// </summary>
public class Missile : MonoBehaviour
{
    public enum MissileType
    {
        LinearMotion,       //직선운동
        Track,              //추적
        Laser,              //레이저
    }
    public MissileType m_Type;
    public GameObject m_MissileMaster;      //미사일 발사자 원점
    public float m_InitialForce;            //최초의 미사일 포스

    public int m_ForceAngle;                //미사일을 쏠 수직각도

    public Transform m_InitialLocalPos;     //미사일 최초 생성 지점
    public float m_LifeTime;                //미사일 최대 생존시간
    public int m_LifeEffTargetCount;        //한 미사일이 맞출 수 있는 타격 타겟 수
    public int m_LifeEffFreamCount;         //프레임당 타격타겟 수


    public bool m_FollowMother;             //어미 따라다니기
    public bool m_IgloreTerran;             //지형뚫고 가기
    public float m_MaxTurnAngle;            //최대회전각도



    void Awake()
    {
        // The shooter is found by object name every time. If no object has that name, Find returns
        // null and the next line throws.
        m_MissileMaster = GameObject.Find("SamuraiWomanFinal");
        m_InitialLocalPos = m_MissileMaster.transform;
    }

    // Use this for initialization
    void Start()
    {
        //미사일 초기 위치 잡아주기
        this.gameObject.transform.localPosition += m_InitialLocalPos.localPosition;



        // 타입별 미사일 행위정의
        switch (m_Type)
        {
            case MissileType.LinearMotion:
                {

                    // Needs a Rigidbody on the same object. Drag and gravity are switched off so
                    // the single push keeps a constant straight speed.
                    var rg = this.gameObject.GetComponent<Rigidbody>();
                    rg.drag = 0;
                    rg.isKinematic = false;
                    rg.useGravity = false;
                    Vector3 dir = Vector3.zero;

                    // Side-view facing test: a shooter facing +z fires along +x, otherwise along
                    // -x. Vertical aim and m_ForceAngle are not used.
                    if (m_MissileMaster.transform.forward.z >= 0)
                    {
                        dir = Vector3.right;
                    }
                    else
                    {
                        dir = Vector3.left;
                    }

                    // The default ForceMode.Force is applied once, so the resulting speed depends
                    // on the mass and the physics step as well as m_InitialForce.
                    rg.AddForce(dir * m_InitialForce);
                }
                break;
            case MissileType.Track:
                {
                }
                break;
            case MissileType.Laser:
                {
                }
                break;
            default:
                Debug.Log("Invalid Type");
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {
        switch (m_Type)
        {
            case MissileType.LinearMotion:
                {
                }
                break;
            case MissileType.Track:
                {
                }
                break;
            case MissileType.Laser:
                {
                }
                break;
            default:

                break;
        }
    }
}
