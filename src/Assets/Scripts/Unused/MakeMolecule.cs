/*
 * Builds a molecule under this object at Awake from an XML TextAsset. The text is deserialized
 * into the nested Molecule classes, and an atom prefab is instantiated for each atom. A bond
 * prefab is then placed between the atoms matching each bond's endpoints, so atoms must be built
 * first, since bonds find their atoms by position.
 */
using UnityEngine;
using System.Collections.Generic;

using System.Xml;
using System.Xml.Serialization;
using System.IO;

public class MakeMolecule : MonoBehaviour {

	public TextAsset moleculeData;
	public GameObject[] atomPrefabs;
	public GameObject[] bondPrefabs;
	private Molecule myMolecule;
	private List<GameObject> myAtoms = new List<GameObject>();
	private List<GameObject> myBonds = new List<GameObject>();

	void Awake () {
		ReadMoleculeData();
		BuildMolecule();
	}

	void ReadMoleculeData()
	{
		XmlSerializer serializer = new XmlSerializer(typeof(Molecule));
		XmlReaderSettings settings = new XmlReaderSettings();

		using(StringReader textReader = new StringReader(moleculeData.text))
		{
			using(XmlReader xmlReader = XmlReader.Create(textReader, settings))
			{
				myMolecule = (Molecule)serializer.Deserialize(xmlReader);
			}	
		}
	}

	void BuildMolecule()
	{
		foreach(MakeMolecule.Atoms.Atom atom in myMolecule.atoms.atoms)
		{
			GameObject atomGO = null;
			// Atomic numbers map to fixed prefab slots: 1 to 0, 6 to 1, 7 to 2, 8 to 3, 16 to 4,
			// 15 to 5 and 11 to 6, so atomPrefabs needs seven entries.
			if(atom.atomicNumber==1)
			{
				atomGO = Instantiate(atomPrefabs[0]);
			}
			else if(atom.atomicNumber==6)
			{
				atomGO = Instantiate(atomPrefabs[1]);
			}
			else if(atom.atomicNumber==7)
			{
				atomGO = Instantiate(atomPrefabs[2]);
			}
			else if(atom.atomicNumber==8)
			{
				atomGO = Instantiate(atomPrefabs[3]);
			}
			else if(atom.atomicNumber==16)
			{
				atomGO = Instantiate(atomPrefabs[4]);
			}
			else if(atom.atomicNumber==15)
			{
				atomGO = Instantiate(atomPrefabs[5]);
			}
			else if(atom.atomicNumber==11)
			{
				atomGO = Instantiate(atomPrefabs[6]);
			}
			else 
			{
				Debug.Log("Atom not found! " + atom.atomicNumber);
				// Any other atomic number stops the whole build, leaving later atoms and all bonds
				// unbuilt.
				return;
			}
			atomGO.transform.position = atom.position;
			// Scale is 0.35 times the radius on each axis; for example, radius 2 gives 0.7.
			atomGO.transform.localScale = 0.35f * atom.radius * Vector3.one;
			atomGO.transform.parent = transform;
			atomGO.name = atom.name;
			myAtoms.Add(atomGO);
		}

		//Bonds

		int ct = 0;
		//start position, finish and bond count
		//set to two objects
		foreach(MakeMolecule.Bonds.Bond bond in myMolecule.bonds.bonds)
		{
			GameObject startObj = null;
			GameObject finishObj = null;

			// An endpoint matches an atom within 0.1 units; if several match, the last one in
			// myAtoms wins, and if none match the object stays null.
			foreach(GameObject obj in myAtoms)
			{
				if(Vector3.Distance(bond.start, obj.transform.position)<0.1)
				{
					startObj = obj;
				}
				if(Vector3.Distance(bond.finish, obj.transform.position)<0.1)
				{
					finishObj = obj;
				}
			}

			//Instantiate
			GameObject bondGO = Instantiate(bondPrefabs[0]);
			bondGO.name = "bond " + ct.ToString();
			// The bond prefab must carry a DrawMolecularBond, which receives the bond count here
			// and its length through OrientBond.
			DrawMolecularBond drawBond = bondGO.GetComponent<DrawMolecularBond>();

			drawBond.bondCount = bond.bondCount;

			bond.SetObjects(startObj,finishObj,drawBond);
			bond.OrientBond();
			bondGO.transform.parent = transform;
			myBonds.Add(bondGO);
			ct++;
		}






	}


	/*
	 * Custom Classes for Parsing
	 */

	public class Molecule
	{
		/// <summary>
		/// XmlSerializer reads these public fields, using the field names as element names by
		/// default.
		/// </summary>
		public string name;
		public Bonds bonds;
		public Atoms atoms;
	}

	public class Bonds
	{
		public List<Bond> bonds = new List<Bond>();
		public class Bond
		{
			public Vector3 start;
			public Vector3 finish;
			public int bondCount;

			private GameObject _startObject;
			private GameObject _endObject;
			private DrawMolecularBond _myBond;

			public void SetObjects(GameObject firstObj, GameObject secondObj, DrawMolecularBond bond)
			{
				_startObject = firstObj;
				_endObject = secondObj;
				_myBond = bond;

			}

			/// <summary>
			/// Places the bond at the start atom, turns it to face the end atom and sets length to
			/// their distance; SetObjects must run first.
			/// </summary>
			public void OrientBond()
			{
				_myBond.transform.position = _startObject.transform.position;
				_myBond.transform.LookAt(_endObject.transform);
				_myBond.length = Vector3.Distance(_startObject.transform.position,_endObject.transform.position);
			}
		}
	}
	

	public class Atoms
	{
		public List<Atom> atoms = new List<Atom>();
		public class Atom
		{
			public string name;
			public int atomicNumber;
			public Vector3 position;
			public float radius;
		}
	}



}
