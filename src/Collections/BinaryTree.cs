/*
 * Generic node structures for a binary tree and a graph, all built on Node<T>, which pairs a value
 * with a list of neighboring nodes. A BinaryTreeNode keeps its left and right children in slots 0
 * and 1 of a two-slot neighbor list, and BinaryTree only holds the root. A Graph owns a collection
 * of GraphNodes, and each GraphNode keeps a neighbor list and an edge list that the graph's edge
 * methods fill in step, so one index in both refers to the same link.
 */
using System; 

namespace HillsOfGloryPSM.Collections { 
	public class BinaryTree<T> { 
		BinaryTreeNode<T> root; 

		public BinaryTree() { 
			root = null; 
		} 

		public virtual void Clear() { 
			root = null; 
		} 

		public BinaryTreeNode<T> Root { 
			get { 
				return root; 
			} 
			set { 
				root = value; 
			} 
		}  
	} 

	public class Node<T> { 
		T data; 
		/// <summary>
		/// Stays null until a constructor or subclass sets it; BinaryTreeNode and GraphNode create
		/// it on first use.
		/// </summary>
		NodeList<T> neighbors = null; 

		public Node() {} 
		public Node(T data) : this(data, null) {} 
		public Node(T data, NodeList<T> neighbors) { 
			this.data = data; 
			this.neighbors = neighbors; 
		} 

		public T Value { 
			get { 
				return data;
			} 
			set { 
				data = value; 
			} 
		} 

		protected NodeList<T> Neighbors { 
			get { 
				return neighbors; 
			} 
			set { 
				neighbors = value; 
			} 
		} 

	} 

	public class BinaryTreeNode<T> : Node<T> { 
		public BinaryTreeNode() : base() {} 
		public BinaryTreeNode(T data) : base(data, null) {} 
		/// <summary>
		/// Both children go into a new two-slot list, so a null argument simply leaves that slot
		/// empty.
		/// </summary>
		public BinaryTreeNode(T data, BinaryTreeNode<T> left, BinaryTreeNode<T> right) { 
			Value = data; 
			NodeList<T> children = new NodeList<T>(2); 
			children[0] = left; 
			children[1] = right; 
			this.Neighbors = children; 
		} 

		/// <summary>
		/// A node with no list yet reports no child; otherwise slot 0 is cast back to
		/// BinaryTreeNode&lt;T&gt;.
		/// </summary>
		public BinaryTreeNode<T> Left {
			get {
				if (Neighbors == null) 
					return null; 
				else 
					return (BinaryTreeNode<T>)Neighbors[0]; 
			}

			// The list is made with two empty slots so either index can be assigned; setting Left
			// first leaves Right null.
			set {
				if (Neighbors == null) 
					Neighbors = new NodeList<T>(2); 

				Neighbors[0] = value; 
			}
		} 

		public BinaryTreeNode<T> Right {
			get { 
				if (Neighbors == null) 
					return null; 
				else 
					return (BinaryTreeNode<T>)Neighbors[1]; 
			}

			set {
				if (Neighbors == null) 
					Neighbors = new NodeList<T>(2); 

				Neighbors[1] = value; 
			}
		} 
	} 

	public class Graph<T> : System.Collections.Generic.IEnumerable<GraphNode<T>> { 		 
		private AbstractNodeList<T, GraphNode<T>> nodeSet; 

		public Graph() : this(null) {} 
		public Graph(AbstractNodeList<T, GraphNode<T>> nodeSet) { 
			if (nodeSet == null) 
				this.nodeSet = new AbstractNodeList<T, GraphNode<T>>(); 
			else 
				this.nodeSet = nodeSet; 
		} 

		public void AddNode(GraphNode<T> node) { 
			nodeSet.Add(node); 
		} 

		public void AddNode(T value) { 
			nodeSet.Add(new GraphNode<T>(value)); 
		}

		/// <summary>
		/// Neighbors and Edges are appended together, keeping their indexes aligned, because
		/// GetEdgeTo and Remove find an edge by the neighbor's index. Calling twice adds the link
		/// twice.
		/// </summary>
		public void AddDirectedEdge(GraphNode<T> from, GraphNode<T> to) { 
			from.Neighbors.Add(to); 
			from.Edges.Add(new GraphEdge<T>(from, to)); 
		} 

		/// <summary>
		/// Adds two one-way edges, one stored on each node, so each node lists the other as a
		/// neighbor.
		/// </summary>
		public void AddUndirectedEdge(GraphNode<T> from, GraphNode<T> to) { 
			from.Neighbors.Add(to); 
			from.Edges.Add(new GraphEdge<T>(from, to)); 

			to.Neighbors.Add(from); 
			to.Edges.Add(new GraphEdge<T>(to, from)); 
		} 

		public bool Contains(T value) { 
			return nodeSet.FindByValue(value) != null; 
		} 

		/// <summary>
		/// Removes the first node whose value matches, then, in every remaining node, the first
		/// neighbor entry pointing to it together with the edge at the same index. The removed
		/// node's own lists are left untouched.
		/// </summary>
		public bool Remove(T value) { 
			GraphNode<T> nodeToRemove = (GraphNode<T>)nodeSet.FindByValue(value); 

			if (nodeToRemove == null) 
				return false; 

			nodeSet.Remove(nodeToRemove); 

			foreach (GraphNode<T> gnode in nodeSet) { 
				int index = gnode.Neighbors.IndexOf(nodeToRemove); 
				if (index != -1) { 
					gnode.Neighbors.RemoveAt(index); 
					gnode.Edges.RemoveAt(index); 
				} 
			} 

			return true; 
		} 

		public AbstractNodeList<T, GraphNode<T>> Nodes { 
			get { 
				return nodeSet; 
			} 
		} 

		public int Count { 
			get { 
				return nodeSet.Count; 
			} 
		} 

		# region IEnumerable<GraphNode<T>> Members 
		public System.Collections.Generic.IEnumerator<GraphNode<T>> GetEnumerator() { 
			return nodeSet.GetEnumerator(); 
		} 

		# endregion 

		# region IEnumerable Members 
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { 
			return nodeSet.GetEnumerator(); 
		} 
		# endregion 
	} 

	public class GraphEdge<T> { 
		private GraphNode<T> nodeFrom; 
		private GraphNode<T> nodeTo; 

		public GraphEdge(GraphNode<T> from, GraphNode<T> to) { 
			this.nodeFrom = from; 
			this.nodeTo   = to; 
		} 

		public GraphNode<T> From { 
			get { 
				return nodeFrom; 
			} 
		} 

		public GraphNode<T> To { 
			get { 
				return nodeTo; 
			} 
		} 
	} 

	public class GraphNode<T> : Node<T> {
		private System.Collections.Generic.List<GraphEdge<T>> edges;
		public GraphNode() : base() {} 
		public GraphNode(T value) : base(value) {} 
		public GraphNode(T value, NodeList<T> neighbors) : base(value, neighbors) {} 

		public NodeList<T> Neighbors { 
			get { 
				if (base.Neighbors == null) 
					base.Neighbors = new NodeList<T>(); 
				return base.Neighbors; 
			}
		} 

		public bool IsConnected(GraphNode<T> node) { 
			return Neighbors.Contains(node); 
		} 

		/// <summary>
		/// Relies on Edges being index-aligned with Neighbors, as the Graph edge methods keep them;
		/// null when not connected.
		/// </summary>
		public GraphEdge<T> GetEdgeTo(GraphNode<T> node) { 
			int index = Neighbors.IndexOf(node); 

			if (index == -1) 
				return null; 

			return edges[index];
		} 

		public System.Collections.Generic.List<GraphEdge<T>> Edges { 
			get { 
				return edges ?? (edges = new System.Collections.Generic.List<GraphEdge<T>>());
			} 
		} 
	} 

	public class NodeList<T> : AbstractNodeList<T, Node<T>> {
		public NodeList() : base() {}
		public NodeList(int initialSize) : base(initialSize) {}
	}

	public class AbstractNodeList<T, U> : System.Collections.ObjectModel.Collection<U> where U : Node<T> {		
		public AbstractNodeList() : base() {} 

		/// <summary>
		/// Collection&lt;T&gt; only lets its indexer replace existing items, so the list is
		/// pre-filled with default (null) slots, for example two for a binary node's children.
		/// </summary>
		public AbstractNodeList(int initialSize) { 
			for (int i = 0; i < initialSize; i++) 
				Items.Add(default(U)); 
		} 

		public U FindByValue(T value) { 
			foreach (U node in Items) 
				if (node.Value.Equals(value)) 
					return node; 

			return default(U); 
		} 
	} 
} 
