/*
 * Gives each derived view model a bindable IsBusy flag with change notification.
 */
using GalaSoft.MvvmLight;
using System.Runtime.CompilerServices;

namespace TORDARIX.ViewModel
{
	public class BaseViewModel : ViewModelBase
	{
		bool _IsBusy;
		public bool IsBusy
		{
			get { return _IsBusy; }
			set { Set (() => IsBusy, ref _IsBusy, value); }
		}
	}
}
