/*
 * Doubly linked chain of scene nodes. SetNext links both directions and clears the old next node's
 * back link.
 */
using UnityEngine;

public class PathNode : MonoBehaviour
{
	public PathNode m_parent;
	public PathNode m_next;

	public void SetNext(PathNode node)
	{
		if (m_next != null)
		{
			m_next.m_parent = null;
		}

		m_next = node;
		node.m_parent = this;
	}
    void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "Node.tif");
    }
}
