using UnityEngine;
using System.Collections;
using System.Linq;

[System.Serializable]
public class NeutralSnowball : Building, INeutral {

    private int _timeToUpgrade;
	
	public override void Start () {
		base.Start();

        // Начальные параметры
        _timeToUpgrade = 4;
	}

    public override void AerinReached() {
        base.AerinReached();

        // Запускам задание для рабочего
        UnitsController.instance.MyAerin.CurrentState = Aerin.UnitState.Work;
        StartCoroutine(ReturnAfterWork());
    }
    public override IEnumerator ReturnAfterWork() {
        float tmr = 0;
        while (tmr < TimeToUpgrade()) {
            tmr += Time.deltaTime;
            UpdateProgress(tmr / TimeToUpgrade());
            yield return null;
        }

        AerinFinished();
    }
    public override void AerinFinished() {
        base.AerinFinished();
		
		StartCoroutine(AnimSnowball ());
    }
	
	/// <summary>
	/// Rolls the ball from its own waypoint to the first NeutralYeti in the building list, then
	/// onward past the cave, and only then sets Level to 1.
	/// </summary>
	public virtual IEnumerator AnimSnowball(){
        Transform snowball = transform.FindChild("ModelHolder").GetChild(0);
		NeutralYeti yeti = null;
		foreach(Building b in BuildingsController.instance.Buildings)
			if(b.GetType() == typeof(NeutralYeti))
			{
				yeti = (NeutralYeti)b;
				break;
			}
		
		// With no yeti on the level the coroutine ends here and the snowball never reaches Level
		// 1.
		if(!yeti)
		{
			Debug.Log("Что-то пошло не так!");
			yield break;
		}
		
		// анимация ухода йети
        yeti.transform.GetComponentInChildren<Animation>().Play("away");
		
		//ищем свой вейпоинт
		WayPoint wp_snowball = ConnectedPoint;
		WayPoint wp_yeti = yeti.ConnectedPoint;
		
		//а теперь ищем путь между вейпоинтами от снежного кома до йети
		WayPoint[] path1 = WayPointsController.instance.GetShortestPath(wp_snowball, wp_yeti);
		//если вейпоинты совпали или что-то пошло не так
		if(path1.Length < 2)
		{
			Debug.Log("Что-то пошло не так!");
			yield break;
		}
		
		// path2 extends the route beyond the cave. path1 has at least two points here, so the
		// second-to-last point shows which way the ball came from.
		WayPoint[] path2 = new WayPoint[] {};
		WayPoint wp = path1[path1.Length - 1];							//это последняя точка пути куда мы хотим идти.. т.е. пещера йети
		WayPoint wp_prev = path1[path1.Length-2];						//так же нам необходима предпоследняя точка пути
		// Each step moves to a neighbour other than the one just left. The walk stops at the first
		// waypoint whose connection count is not exactly 2.
		while(true) {
			foreach(WayPoint wp_tmp in wp.ConnectedWayPoints)			//прогоняем пещеру йети на все связанные вейпоинты
				if(wp_tmp != wp_prev)									//первый раз мы принудительно не пройдем на вейпоинт's в сторону горних пещер
				{
					wp_prev = wp;
					wp = wp_tmp;										//ставим координаты нашего вейпоинта
					path2 = path2.Concat(new WayPoint[] {wp}).ToArray();	//добавляем точки пути
					break;
				}
			if(wp.ConnectedWayPoints.Length != 2)						//если у нас ответвление с трех щапович
				break;													//прекращаем наше движение
		}
		WayPoint[] path = path1.Concat(path2).ToArray();				//компануем маршрут
		float length = 0;
		// Total route length in world units. The movement loop below ends when pos reaches it.
		for(int i=1;i<path.Length;i++)									//ищем длину всего пути
			length += Vector3.Distance(path[i].transform.position, path[i-1].transform.position);
		
		// двигаем ком к пещере
		float pos = 0;
		WayPoint segmentFrom = null;
		WayPoint segmentTo = null;
		while(true) {
			// The ball travels 200 units per second along the route.
			pos += Time.deltaTime * 200;								//(*200) это нам для быстроты необходимо
			pos = Mathf.Clamp(pos, 0, length);
			if(pos == length) {
				break;
			}
			
			Vector2 p1 = new Vector2(),									//координаты для линейной интерполяции начальной.. 
					  p2 = new Vector2();								//.. и конечной точек
			float l = 0; 												//переменная для хранения дистанции пути единичного отрезка
			// l is the summed length of the segments before segment i. The segment chosen is the
			// one where l < pos < l + segment length.
			for(int i=1;i<path.Length;l += Vector2.Distance(path[i].transform.position, path[i-1].transform.position), i++) {
				if(pos <= l || pos >= l + Vector2.Distance(path[i].transform.position, path[i-1].transform.position)) 
					continue;											//ищем у какого отрезка будем искать координаты
				WayPoint prevFrom = segmentFrom; WayPoint prevTo = segmentTo;
				segmentFrom = path[i-1];segmentTo = path[i];			//запоминаем в какой тпище движется йети
				p1 = path[i-1].transform.position;						//координаты начала и конца,..
				p2 = path[i].transform.position;						//необходимых для дальщейших вычислений
				// The yeti is deleted once, on the frame the ball first enters the segment that
				// starts at the yeti's waypoint.
				if((prevFrom != segmentFrom) && (yeti.ConnectedPoint == segmentFrom)) {
					BuildingsController.instance.Delete(yeti);
					Tasks.instance.CheckEvent(yeti.GetType() + ":DELETE");
				}
				break;
			}
			
			// If pos matched no segment, p1 and p2 stay at zero and the movement ends early.
			if(p1 == p2)												//если вейпоинты совпали
				break;													//выходим из цикла
			float dt = pos - l;											//заполняем динамическую переменную
			// Fraction along the segment, e.g. pos 150, l 100, segment 100 gives 0.5.
			transform.position = Vector2.Lerp(p1, p2, dt / Vector2.Distance( p1, p2));
																		//линейная интерполяция наших координат
			transform.localPosition = new Vector3(	transform.localPosition.x,
											     	transform.localPosition.y,
											     	0);					// чтобы дети не провалились
			// The ball spins 100 degrees per second around Z while moving.
			snowball.eulerAngles = new Vector3(		snowball.eulerAngles.x,
												  	snowball.eulerAngles.y,
													snowball.eulerAngles.z + Time.deltaTime * 100);
																		//перекатываем ком
			yield return null;
		}
		print("!!!");
		Level = 1; 														//производим изменения уровня шара
	}
	
    public override int TimeToUpgrade() { return _timeToUpgrade; }
    public override int[] NeedToUpgrade() { return Economics.snowball_cost; }
}
