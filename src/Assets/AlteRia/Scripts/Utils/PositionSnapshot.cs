using Assets.TowarIO.Scripts;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.AlteRia.Scripts.Utils
{
	/// <summary>
	/// Records position for RPC simulations.
	/// </summary>
	public class PositionSnapshot
	{
		public Vector3 position;
		public Quaternion rotation;
		public int sequenceIndex;

		public PositionSnapshot(Vector3 position, Quaternion rotation, int sequenceIndex)
		{
			this.position = position;
			this.rotation = rotation;
			this.sequenceIndex = sequenceIndex;
		}
	}

	/// <summary>
	/// Takes one snapshot per physics step. With 30 snapshots at the default 0.02s step, it covers
	/// 0.6s.
	/// </summary>
	[DisallowMultipleComponent]
	public class PositionSnapshotHistory : MonoBehaviour
	{
		[Range(1, 60)]
		[SerializeField]
		private int maxLength = 30;

		private List<PositionSnapshot> snapshots;
		/// <summary>
		/// -1 means unsynchronized; nothing is recorded until Synchronize sets an index.
		/// </summary>
		private int sequenceIndex = -1;

		/// <summary>
		/// Newest snapshots are stored at the end of the list and oldest at the beginning
		/// This method returns the snapshot, if any, corresponding to the index provided. 
		/// If the index is older than the oldest index available or if the index does not exist null is returned.
		/// </summary>
		public PositionSnapshot GetSnapshot(int index)
		{
			if (snapshots.Count == 0)
			{
				return null;
			}
			// Indices are consecutive, so the offset is the list position: oldest 40, index 45
			// gives snapshots[5].
			int listIndex = index - OldestSequenceIndex;
			if (listIndex < 0 || listIndex >= snapshots.Count)
			{
				return null;
			}
			return snapshots[listIndex];
		}

		private void Awake()
		{
			// A zero length falls back to 30.
			if (maxLength == 0)
			{
				maxLength = 30;
			}
			snapshots = new List<PositionSnapshot>(maxLength);

			PooledObject pooledObject = GetComponent<PooledObject>();
			if (pooledObject != null)
			{
				pooledObject.ReturnToPoolEvent.AddListener(onReturnToPool);
			}
		}

		/// <summary>
		/// Removing the listener first stops later pool returns from calling into this destroyed
		/// component.
		/// </summary>
		private void onReturnToPool(PooledObject pooledObject)
		{
			pooledObject.ReturnToPoolEvent.RemoveListener(onReturnToPool);
			Destroy(this);
		}

		private void FixedUpdate()
		{
			if (sequenceIndex < 0)
			{
				return;
			}

			// Delete oldest snapshot, if count is max
			if (snapshots.Count == maxLength)
			{
				// Dropping the oldest keeps the indices consecutive.
				snapshots.RemoveAt(0);
			}

			snapshots.Add(new PositionSnapshot(transform.position, transform.rotation, sequenceIndex));
			sequenceIndex = sequenceIndex + 1;
		}

		public PositionSnapshot OldestSnapshot
		{
			get
			{
				if (snapshots.Count == 0)
				{
					return null;
				}
				return snapshots.First();
			}
		}

		public PositionSnapshot NewestSnapshot
		{
			get
			{
				// Last() throws when there are no snapshots; check NumSnapshots first.
				return snapshots.Last();
			}
		}

		/// <summary>
		/// Callback for when snapshot synchronization occurred through the use of an RPC.
		/// Deletes (old) existing snapshots and resets the current sequence index.
		/// </summary>
		/// <param name="sequenceIndex">The new sequence index matching that of RPC caller</param>
		public void Synchronize(int sequenceIndex)
		{
			// Clearing is needed because old indices would break the consecutive mapping from the
			// new index.
			this.sequenceIndex = sequenceIndex;
			snapshots.Clear();
		}

		public int OldestSequenceIndex
		{
			get
			{
				if (snapshots.Count == 0)
				{
					return -1;
				}
				return OldestSnapshot.sequenceIndex;
			}
		}

		public int NewestSequenceIndex
		{
			get
			{
				if (snapshots.Count == 0)
				{
					return -1;
				}
				return NewestSnapshot.sequenceIndex;
			}
		}

		public bool IsSynchronized
		{
			get
			{
				return sequenceIndex >= 0;
			}
		}

		public int NumSnapshots
		{
			get
			{
				return snapshots.Count;
			}
		}

		public bool ContainsSequenceIndex(int sequenceIndex)
		{
			if (snapshots.Count == 0)
			{
				return false;
			}

			// Consecutive indices make this bounds check enough.
			if(OldestSnapshot.sequenceIndex <= sequenceIndex && NewestSnapshot.sequenceIndex >= sequenceIndex)
			{
				return true;
			}

			return false;
		}


	}
}
