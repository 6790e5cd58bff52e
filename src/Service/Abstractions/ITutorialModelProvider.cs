/*
 * Stores and returns a TutorialServiceModel through paired setter and getter methods.
 */
using Mosaic.Tutorials.Runtime.Service.Base;

namespace Mosaic.Tutorials.Runtime.Service.Abstractions {
    public interface ITutorialModelProvider {
        void SetModel(TutorialServiceModel model);
        TutorialServiceModel GetModel();
    }
}
