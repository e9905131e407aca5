/*
 * Holds the input-mode string of the single input-status entity; InputStatus lists the three
 * values, and InitializeGameSystem starts it at GRID_SELECTING.
 */
namespace BrataRen.Farmest {
    using Entitas;
	using Entitas.CodeGenerator;


	[Game][SingleEntity]
    public class InputStatusComponent : IComponent {
        public string status;
    }

    public class InputStatus {
        public const string GRID_SELECTING = "gridSelecting";
        public const string HARVESTER = "harvester";
        public const string NONE = "none";
    }
}
