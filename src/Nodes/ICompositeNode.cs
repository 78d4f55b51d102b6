 /*
  * Declares a node service that holds appended components, each attached with its environment and
  * returned as an instance.
  */
 namespace Mirelio.Nodes;
 
 using Talnovia.ServiceModel;
 
 public interface ICompositeNode : INode, IService
 {
 	INodeComponentInstance AppendComponent(INodeComponent component, NodeComponentEnvironment environment);
 	IEnumerable<INodeComponentInstance> Components();
 }
