/*
 * Static tuning tables for buildings and items, read as plain fields. Per-level tables are jagged
 * arrays whose row index is the level, with row 0 all zeros. Every other row has four entries,
 * matching the four index helpers at the end. Flat four-entry arrays hold one-off costs for
 * single-use objects, and the scalar fields hold amounts and times for collectors and upgrades.
 */
using UnityEngine;

[System.Serializable]
public class Economics:MonoBehaviour{

    /// <summary>
    /// Здания, стоимость улучшений
    /// </summary>
    [System.NonSerialized]public static int[][] basebuilding_cost = new int[][]{
		new int[]{0, 0, 0, 0},
		new int[]{0, 0, 0, 0},
		new int[]{5, 0, 5, 0},
		new int[]{10, 0, 10, 0}
		};
	//Лимиты производства 
	[System.NonSerialized]public static int[][] basebuilding_limits = new int[][]{
		new int[]{7, 7, 7, 7},
		new int[]{17, 17, 17, 17},
		new int[]{37, 37, 37, 37}
		};

		/// <summary>
		/// Лесопилка
		/// </summary>
		[System.NonSerialized]public static int[][] sawmill_cost = new int[][]{
		new int[]{0, 0, 0, 0},
		new int[]{4, 0, 4, 0},
		new int[]{5, 0, 5, 0},
		new int[]{7, 0, 7, 0}
		};
		/// <summary>
		/// Only column 0 is non-zero, rising 1, 2, 3 with level; for example sawmill_generate[2] is
		/// {2,0,0,0}.
		/// </summary>
		[System.NonSerialized]public static int[][] sawmill_generate = new int[][]{
		new int[]{0, 0, 0, 0},
		new int[]{1, 0, 0, 0},
		new int[]{2, 0, 0, 0},
		new int[]{3, 0, 0, 0}
		};
		/// <summary>
		/// Indexed by level like the tables above. The 0 at level 0 matches the all-zero output
		/// row, and levels 1–3 share a time of 10.
		/// </summary>
		[System.NonSerialized]public static int[] sawmill_generate_time = new int[]{
		0, 10, 10, 10
		};

		/// <summary>
		/// Ферма
		/// </summary>
		[System.NonSerialized]public static int[][] farm_cost = new int[][]{
		new int[]{0, 0, 0, 0},
		new int[]{5, 0, 0, 5},
		new int[]{6, 0, 0, 6},
		new int[]{8, 0, 0, 8}
		};
		/// <summary>
		/// Each producer fills a single different column: farm 1 here, sawmill 0, mine 2 and well
		/// 3.
		/// </summary>
		[System.NonSerialized]public static int[][] farm_generate = new int[][]{
		new int[]{0, 0, 0, 0},
		new int[]{0, 1, 0, 0},
		new int[]{0, 2, 0, 0},
		new int[]{0, 3, 0, 0}
		};
		/// <summary>
		/// Same time pattern as the sawmill.
		/// </summary>
		[System.NonSerialized]public static int[] farm_generate_time = new int[]{
		0, 10, 10, 10
		};

		/// <summary>
		/// Шахта
		/// </summary>
		[System.NonSerialized]public static int[][] mine_cost = new int[][]{
		new int[]{0, 0, 0, 0},
		new int[]{10, 0, 0, 0},
		new int[]{12, 0, 0, 0},
		new int[]{15, 0, 0, 0}
		};
		/// <summary>
		/// Output goes only in column 2.
		/// </summary>
		[System.NonSerialized]public static int[][] mine_generate = new int[][]{
		new int[]{0, 0, 0, 0},
		new int[]{0, 0, 1, 0},
		new int[]{0, 0, 2, 0},
		new int[]{0, 0, 3, 0}
		};
		/// <summary>
		/// Same time pattern as the sawmill.
		/// </summary>
		[System.NonSerialized]public static int[] mine_generate_time = new int[]{
		0, 10, 10, 10
		};

		/// <summary>
		/// Колодец
		/// </summary>
		[System.NonSerialized]public static int[][] well_cost = new int[][]{
		new int[]{0, 0, 0, 0},
		new int[]{4, 0, 4, 0},
		new int[]{5, 0, 5, 0},
		new int[]{7, 0, 7, 0}
		};
		/// <summary>
		/// Output goes only in column 3.
		/// </summary>
		[System.NonSerialized]public static int[][] well_generate = new int[][]{
		new int[]{0, 0, 0, 0},
		new int[]{0, 0, 0, 1},
		new int[]{0, 0, 0, 2},
		new int[]{0, 0, 0, 3}
		};
		/// <summary>
		/// Same time pattern as the sawmill.
		/// </summary>
		[System.NonSerialized]public static int[] well_generate_time = new int[]{
		0, 10, 10, 10
		};

		/// <summary>
		/// Рыбалка
		/// </summary>
		[System.NonSerialized]public static int fishingplace_generate = 5;
		/// <summary>
		/// Time paired with the amount of 5 above.
		/// </summary>
		[System.NonSerialized]public static int fishingplace_collect_time = 4;
		/// <summary>
		/// The starting amount is five times the generate amount: 25 / 5 = 5.
		/// </summary>
		[System.NonSerialized]public static int fishingplace_start_amount = 25;

		/// <summary>
		/// Склад
		/// </summary>
		[System.NonSerialized]public static int warehouse_generate = 5;
		/// <summary>
		/// The warehouse uses the same 5 / 4 / 25 values as the fishing place.
		/// </summary>
		[System.NonSerialized]public static int warehouse_collect_time = 4;
		/// <summary>
		/// Five collections of 5.
		/// </summary>
		[System.NonSerialized]public static int warehouse_start_amount = 25;

		/// <summary>
		/// шахта+
		/// </summary>
		[System.NonSerialized]public static int minelarge_generate = 5;
		/// <summary>
		/// Same 5 / 4 / 25 set again.
		/// </summary>
		[System.NonSerialized]public static int minelarge_collect_time = 4;
		/// <summary>
		/// Five collections of 5.
		/// </summary>
		[System.NonSerialized]public static int minelarge_start_amount = 25;

		/// <summary>
		/// башня воды
		/// </summary>
		[System.NonSerialized]public static int watertower_generate = 5;
		/// <summary>
		/// Same 5 / 4 / 25 set again.
		/// </summary>
		[System.NonSerialized]public static int watertower_collect_time = 4;
		/// <summary>
		/// Five collections of 5.
		/// </summary>
		[System.NonSerialized]public static int watertower_start_amount = 25;

		/// <summary>
		/// Гриффин
		/// </summary>
		[System.NonSerialized]public static int[] griffin_cost = new int[]{
		0, 5, 0, 5
		};
		/// <summary>
		/// A single time with no level index, unlike the per-level tables.
		/// </summary>
		[System.NonSerialized]public static int griffin_upgrade_time = 4;

		/// <summary>
		/// Древо жизни
		/// </summary>
		[System.NonSerialized]public static int[] treeoflife_cost = new int[]{
		0, 0, 3, 8
		};
		/// <summary>
		/// Same single time value as the griffin.
		/// </summary>
		[System.NonSerialized]public static int treeoflife_upgrade_time = 4;

		// Возобновляемый ресурс
		[System.NonSerialized]public static int renewable_generate_time = 40;
		/// <summary>
		/// 2 per 40 works out to 1 per 20.
		/// </summary>
		[System.NonSerialized]public static int renewable_generate = 2;

		/// <summary>
		/// Плита
		/// </summary>
		[System.NonSerialized]public static int[] blocker_monster_cost = new int[]{
		0, 2, 4, 0
		};
		/// <summary>
		/// A flat four-entry cost whose entries total 20, against 6 for the monster blocker.
		/// </summary>
		[System.NonSerialized]public static int[] blocker_bridge_cost = new int[]{
		12, 8, 0, 0
		};

		/// <summary>
		/// Статуя
		/// </summary>
		[System.NonSerialized]public static int[][] lighthouse_cost = new int[][]{
		new int[]{0, 0, 0, 0},
		new int[]{10, 10, 0, 0},
		new int[]{0, 10, 0, 10},
		new int[]{0, 0, 20, 0}
		};

		/// <summary>
		/// Алтарь
		/// </summary>
		[System.NonSerialized]public static int[] druidsaltar_cost = new int[]{
		0, 0, 5, 0
		};

		/// <summary>
		/// Статуя камня
		/// </summary>
		[System.NonSerialized]public static int[] stonegiant_cost = new int[]{
		0, 10, 0, 10
		};

		/// <summary>
		/// Статуя льда
		/// </summary>
		[System.NonSerialized]public static int[] icecube_cost = new int[]{
		0, 20, 20, 0
		};

		/// <summary>
		/// Яйцо феникса
		/// </summary>
		[System.NonSerialized]public static int[] egg_cost = new int[]{
		0, 5, 0, 5
		};

		/// <summary>
		/// Вольф на снегу
		/// </summary>
		[System.NonSerialized]public static int[] hangrywolf_cost = new int[]{
		5, 5, 0, 5
		};

		/// <summary>
		/// Гнездо гарпий
		/// </summary>
		[System.NonSerialized]public static int[] nest_cost = new int[]{
		5, 5, 5, 5
		};

		/// <summary>
		/// Снежный замок
		/// </summary>
		[System.NonSerialized]public static int[] snowball_cost = new int[]{
		0, 20, 0, 20
		};

		/// <summary>
		/// Ветряная мельница
		/// </summary>
		[System.NonSerialized]public static int[] mill_cost = new int[]{
		15, 20, 20, 20
		};

		/// <summary>
		/// Ледопад
		/// </summary>
		[System.NonSerialized]public static int[] icewaterfall_cost = new int[]{
		0, 0, 20, 20
		};

		/// <summary>
		/// Аэростат
		/// </summary>
		[System.NonSerialized]public static int[] airballoon_cost = new int[]{
		10, 15, 10, 0
		};

		/// <summary>
		/// Дамба
		/// </summary>
		[System.NonSerialized]public static int[][] pond_cost = new int[][]{
		new int[]{0, 0, 0, 0},
		new int[]{0, 0, 0, 10},
		new int[]{0, 0, 0, 15},
		new int[]{0, 0, 0, 20}
		};

		/// <summary>
		/// Затычка
		/// </summary>
		[System.NonSerialized]public static int[][] dam_cost = new int[][]{
		new int[]{0, 0, 0, 0},
		new int[]{0, 20, 0, 0},
		new int[]{0, 20, 0, 0},
		new int[]{0, 20, 0, 0}
		};

		/// <summary>
		/// Гейзер
		/// </summary>
		[System.NonSerialized]public static int[] geyser_cost = new int[]{
		10, 10, 0, 0
		};

		/// <summary>
		/// Корни
		/// </summary>
		[System.NonSerialized]public static int[] roots_cost = new int[]{
		0, 0, 10, 12
		};

		/// <summary>
		/// Корабль
		/// </summary>
		[System.NonSerialized]public static int[] ship_cost = new int[]{
		10, 10, 0, 10
		};

		/// <summary>
		/// Копия Ogr
		/// </summary>
		[System.NonSerialized]public static int[] ogr_cost = new int[]{
		0, 8, 12, 0
		};

		/// <summary>
		/// Копия DarkCrystall
		/// </summary>
		[System.NonSerialized]public static int[] darkcrystall_cost = new int[]{
		0, 8, 12, 0
		};

		/// <summary>
		/// Колодец лавы
		/// </summary>
		[System.NonSerialized]public static int[][] welllava_cost = new int[][]{
		new int[]{0, 0, 0, 0},
		new int[]{0, 0, 10, 10},
		new int[]{0, 0, 0, 10},
		new int[]{0, 0, 0, 10}
		};

		/// <summary>
		/// Цепь
		/// </summary>
		[System.NonSerialized]public static int[] chains_cost = new int[]{
		0, 10, 0, 0
		};

		/// <summary>
		/// Красный дракон
		/// </summary>
		[System.NonSerialized]public static int[] reddragon_cost = new int[]{
		0, 5, 10, 0
		};

		/// <summary>
		/// Родители
		/// </summary>
		[System.NonSerialized]public static int[] parents_cost = new int[]{
		0, 10, 20, 20
		};

		/// <summary>
		/// Дарт Мортесс
		/// </summary>
		[System.NonSerialized]public static int[] mortess_cost = new int[]{
		10, 10, 5, 0
		};


        /// <summary>
        /// Fixed column index 0, so sawmill_generate[3][Economics.tree()] reads 3.
        /// </summary>
        public static int tree()
        {
            return 0;
        }

        /// <summary>
        /// Column 1, the one farm_generate fills.
        /// </summary>
        public static int food()
        {
            return 1;
        }

        /// <summary>
        /// Column 2, the one mine_generate fills.
        /// </summary>
        public static int crystall()
        {
            return 2;
        }

        /// <summary>
        /// Column 3, the one well_generate fills.
        /// </summary>
        public static int water()
        {
            return 3;
        }

}
