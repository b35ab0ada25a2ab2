/*
 * Component that tags a GameObject with its pool's name and an isPooled flag.
 */
using UnityEngine;
namespace DrabeNex {
	public class PoolObject : MonoBehaviour {
		public string poolName;
		public bool isPooled;
	}
}
