/*
 * Wraps one DeliverProject for display in a list cell, exposing its cover, name, objective, stage
 * and key-result count as bindable properties. The setters write straight into the wrapped model
 * and then raise the change for that property, so the cell and the model stay in step. A cell is
 * built with a project, and Prepare can swap the project later.
 */
using MvvmCross;
using MvvmCross.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Deliver;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Deliver
{
    public class DeliverProjectItemCellViewModel : MvxViewModel<DeliverProject>
    {
        private readonly IDevice _device;

        private DeliverProject _project;

        public DeliverProject Project
        {
            get => _project;
            private set => SetProperty(ref _project, value);
        }

        public string CoverUrl
        {
            get => Project.CoverUrl;
            set
            {
                Project.CoverUrl = value;
                RaisePropertyChanged(() => CoverUrl);
            }
        }

        public string Name
        {
            // Upper-cases the name on Android only; the name stored in the model is left
            // unchanged.
            get => _device.OS == OS.Android ? Project.Name.ToUpper() : Project.Name;
            private set
            {
                Project.Name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        public string Objective
        {
            get => Project.BusinessObjective;
            private set
            {
                Project.BusinessObjective = value;
                RaisePropertyChanged(() => Objective);
            }
        }

        public DeliverProjectStages Stage
        {
            get => Project.Stage;
            private set
            {
                Project.Stage = value;
                RaisePropertyChanged(() => Stage);
            }
        }
        public string FormattedStage => Stage.ToFormatedString();

        /// <summary>
        /// Singular only for exactly one: 1 gives "1 Key Result", while 0 gives "0 Key Results" and
        /// 3 gives "3 Key Results".
        /// </summary>
        public string CountKeyResults
        {
            get
            {
                string keyResults = Project.KeyResultCount != 1 ? "Key Results" : "Key Result";

                return $"{Project.KeyResultCount} {keyResults}";
            }
        }

        public DeliverProjectItemCellViewModel(DeliverProject deliver)
        {
            Project = deliver;
            // IDevice is resolved from the MvvmCross IoC container here instead of being injected,
            // so a device implementation must be registered before any cell is created.
            _device = Mvx.IoCProvider.Resolve<IDevice>();
        }

        public override void Prepare(DeliverProject parameter)
        {
            // SetProperty raises the change only for Project; derived properties such as Name or
            // CountKeyResults get no notification of their own.
            Project = parameter;
        }
    }
}
