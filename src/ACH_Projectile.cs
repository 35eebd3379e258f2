/*
 * Simulates ballistic flight for fired objects. Fire wraps an object in a new Carrier under this
 * module, computes a launch velocity whose arc reaches the target and registers a ProjectileObj.
 * CoUpdateObj, started by Setup, then advances each projectile every frame under ACCELERATION_Y,
 * turns it to face its velocity and destroys it when its lifetime runs out. Nothing moves until
 * Setup has been called, which ACH_SimpleBow does in Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ACH_Projectile : Jalratra_ModuleMono<ACH_Projectile>
{
	
	// Interface 
	public static new ACH_Projectile Instance
	{
		get 
		{
			if(resourcesPath == null)
				resourcesPath = "Projectile Module";
				
			return InternalCallInstance;
		}
	}
	
    /// <summary>
    /// Per-projectile state. pos is the simulated position, written to tran every frame rather than
    /// read back from it.
    /// </summary>
    public class ProjectileObj
    {
        public Vector3 pos;
        public Vector3 eulerAngle;
        public Vector3 velocity;

        public float timeLeft;
        public bool isSyncEuler;

        public Transform tran;
        public bool autoDestruct = true;

        // 생성자
        public ProjectileObj(Transform _tran)
        {
            tran = _tran;

            pos = tran.position;
            eulerAngle = Vector3.zero;
            velocity = Vector3.zero;
        }

        // 포물체 도착지점, 속력 => 수평 속도 계산
        public void CalculateAngleFromTargetPos(Vector3 targetPos, float speed)
        {
            // Because y is included when normalizing, horizontal speed is only speed times the
            // horizontal share of the direction. A target 3 down and 4 across at speed 10 gives
            // horizontal speed 8.
            Vector3 dir = targetPos - pos;
            Vector3 v = dir.normalized * speed;

            velocity.x = v.x;
            velocity.z = v.z;
        }

        // 포물체 도착지점, 도착시간, 중력 => 초기속도 계산
        public void CalculateVelocityYFromTimeAndPosY(float t, float targetY, float a)
        {
            // A near-zero flight time, meaning the target is at the launch point, would otherwise
            // divide by zero.
            if (Mathf.Abs(t) < 0.001f)
            {
                velocity.y = 0;
                return;
            }

            float diffY = targetY - pos.y;
            // Solves y = y0 + v·t + a·t²/2 for v. With diffY 0, t 0.5 and a -10, v is 2.5.
            velocity.y = diffY / t - 0.5f * a * t;
        }

        // 오일러 회전 동기화
        public void SyncEuler()
        {
            tran.LookAt(tran.position + velocity);
        }
		
        // a에서 b로 직선운동할 시 t초 계산
        public static float CalculateTimeFromLinearMovement(Vector3 a, Vector3 b, float speed)
        {
            return Vector3.Distance(a, b) / speed;
        }

    }

    List<ProjectileObj> objList;

    // 초기 설정
    protected override void Initialize()
    {
        objList = new List<ProjectileObj>();
    }

    // 다른 모듈과 연결
    protected override void Linkage()
    {
    }
	
	// 초기화 - 게임이 시작될 때 실행됨
	public override void Setup()
	{
		StopCoroutine("CoUpdateObj");
		StartCoroutine("CoUpdateObj");
	}
	
	// 리셋 - 게임이 끝나고 난 뒤 정리
	public override void Reset()
	{
	}

    // GUI 함수
    protected override void WindowOnGUI()
    {
    }
	
	public float fireSpeed = 10;
    public float ACCELERATION_Y = -10;
	
    // 포물체 발사
    public void Fire(Transform childTran, Vector3 firePos, Vector3 targetPos, float speed)
    {
		GameObject carrier = new GameObject("Carrier");
		childTran.parent = carrier.transform;
		carrier.transform.parent = transform;
		carrier.transform.position = firePos;
		
        ProjectileObj projectile = new ProjectileObj(carrier.transform);

        projectile.CalculateAngleFromTargetPos(targetPos, speed);
        // Flight time is the straight-line distance over speed, which matches the horizontal
        // motion: 3 down and 4 across at speed 10 gives 5/10 = 0.5 s, the same as 4 / 8.
        float leftTime = ProjectileObj.CalculateTimeFromLinearMovement(projectile.pos, targetPos, speed);
        projectile.CalculateVelocityYFromTimeAndPosY(leftTime, targetPos.y, ACCELERATION_Y);
        
        // The lifetime is a fixed 5 s whatever the flight time, so the object keeps falling past
        // the target until then unless something else destroys it.
        projectile.timeLeft = 5;

        projectile.isSyncEuler = true;
        projectile.SyncEuler();

        objList.Add(projectile);
    }

    // 운동 로직
    private void UpdateObjPos(ProjectileObj obj)
    {
        // Moves with the current velocity before adding gravity (explicit Euler), so the path only
        // approximates the exact arc the launch velocity was solved for.
        obj.pos += obj.velocity * Time.deltaTime;
        obj.velocity.y += ACCELERATION_Y * Time.deltaTime;

        obj.tran.position = obj.pos;

        if (obj.isSyncEuler)
            obj.SyncEuler();
    }

    // 일정시간이 지속되면 파괴
    private bool UpdateObjTimeLeft(ProjectileObj obj)
    {
        obj.timeLeft -= Time.deltaTime;

        if (obj.timeLeft < 0)
        {
            Destroy(obj.tran.gameObject);
            // Removes the entry itself; CoUpdateObj's i-- compensates so the next entry is not
            // skipped.
            objList.Remove(obj);
            return true;
        }

        return false;
    }
	
    // 포물체 코루틴
    IEnumerator CoUpdateObj()
    {
        while (true)
        {
            int i = 0;
            while (i < objList.Count)
            {
                // Carriers destroyed elsewhere read as null and are dropped, and the i-- cancels
                // the i++ below.
                if (objList[i].tran == null)
                {
                    objList.RemoveAt(i);
                    i--;
                }
                else
                {
                    UpdateObjPos(objList[i]);

                    if (objList[i].autoDestruct)
                    {
                        if (UpdateObjTimeLeft(objList[i]))
                            i--;
                    }
                }

                i++;
            }

            yield return null;
        }
    }
}
