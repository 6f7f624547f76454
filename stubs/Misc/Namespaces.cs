// Stands in for the Beautiful Transitions asset: the namespace that src imports and uses nothing from.
namespace BeautifulTransitions.Scripts.Transitions.Components { }
