namespace Mirelio.Nodes
{
    public enum NodeParentDisposition
	{
		/// <summary>
		/// A child with no parent set gets the final container as its parent.
		/// </summary>
		UseDeafault		= 0,		// Nel nodo da inserire non c'è il parent settato, viene quindi utilizzato il contenitore finale
		Preserve		= 1,		// Nel nodo da inserire è forzatamente settato il parent, deve rimanere quello
		/// <summary>
		/// A parent that was set by mistake is replaced with the final container.
		/// </summary>
		Override		= 2			// Nel nodo da inserire c'è il parent settato errato in modo accidentale, va corretto a contenitore finale.
	}
}
