/*
 * Provides a Boo-style generator of WWW values, built from a level name, that hands out
 * enumerators over itself. Each call to GetEnumerator builds a new LoadEnumerator from the stored
 * name, so separate enumerations keep separate state. The enumerator's fields form the state that
 * each enumerator instance carries. They are typed as XML documents and nodes, WWW requests,
 * waypoint arrays, game object types, vectors, floats and nested enumerators.
 */
using UnityScript.Lang;
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;

public partial class Loader : MonoBehaviour
{
	[Serializable()]
	internal sealed partial class LoadGenerator : GenericGenerator<WWW>
	{
		/// <summary>
		/// Read each time GetEnumerator runs, so changing it after construction affects only
		/// enumerators created afterwards.
		/// </summary>
		internal string levelName;

		public LoadGenerator(string levelName)
		{
			this.levelName = levelName;
		}

		public override IEnumerator<WWW> GetEnumerator()
		{
			// A fresh instance per call, so enumerating the same generator twice shares neither
			// progress nor field values between the two runs.
			return new LoadEnumerator(levelName);
		}

		[Serializable()]
		internal sealed partial class LoadEnumerator : GenericGeneratorEnumerator<WWW>, IEnumerator
		{
			internal XmlDocument cxk;

			internal string cxl;

			internal string cxm;

			internal WWW cxn;

			internal XmlNode cxo;

			internal int cxp;

			internal XmlNode cxq;

			internal IEnumerator cxr;

			internal bool cxs;

			/// <summary>
			/// Starts as null in a new enumerator until something assigns it.
			/// </summary>
			internal Dictionary<int, int[]> cxt;

			internal WayPoint cxu;

			internal WayPoint[] cxv;

			internal int cxw;

			internal int[] cxx;

			internal XmlNode cxy;

			internal int cxz;

			internal int cya;

			internal XmlNode cyb;

			internal int cyc;

			internal IEnumerator cyd;

			internal IEnumerator cye;

			internal WayPoint cyf;

			internal int cyg;

			internal Building cyh;

			internal XmlNode cyi;

			internal BlockerMonster cyj;

			internal string cyk;

			internal BlockerBigMonster cyl;

			internal string cym;

			internal BlockerBulkSticks cyn;

			internal string cyo;

			internal BlockerBridge cyp;

			internal string cyq;

			internal NeutralAnimal cyr;

			internal string cys;

			internal NeutralHuman cyt;

			internal string cyu;

			internal NeutralJungleAltar cyv;

			internal string cyw;

			internal NeutralTotem cyx;

			internal string cyy;

			internal NeutralLoza cyz;

			internal string cza;

			internal NeutralStone czb;

			internal string czc;

			internal NeutralTreeAntHand czd;

			internal string cze;

			internal IEnumerator czf;

			internal Decor czg;

			internal XmlNode czh;

			internal Color32 czi;

			internal IEnumerator czj;

			internal XmlNode czk;

			internal XmlNode czl;

			internal BonusController.BonusType czm;

			internal string czn;

			internal IEnumerator czo;

			internal int czp;

			internal XmlNode czq;

			internal IEnumerator czr;

			internal XmlNode czs;

			internal Cinemation czt;

			internal XmlNode czu;

			internal CinemaEvent czv;

			internal cinemaTypes czw;

			internal string czx;

			internal string[] czy;

			internal string czz;

			internal string daa;

			internal IEnumerator dab;

			internal IEnumerator dac;

			internal int dad;

			internal tk2dTextMesh dae;

			internal int daf;

			internal WayPoint[] dag;

			internal int dah;

			internal float dai;

			internal Vector3 daj;

			internal float dak;

			internal Vector3 dal;

			internal float dam;

			internal Vector3 dan;

			internal float dao;

			internal Vector3 dap;

			internal float daq;

			internal Vector3 dar;

			internal float das;

			internal Vector3 dat;

			internal IEnumerator dau;

			internal string levelName;

			/// <summary>
			/// Only the level name is set here; every other field keeps its type default: null
			/// references, zero numbers, false, and zeroed Vector3 and Color32 values.
			/// </summary>
			public LoadEnumerator(string levelName)
			{
				this.levelName = levelName;
			}
		}
	}
}
