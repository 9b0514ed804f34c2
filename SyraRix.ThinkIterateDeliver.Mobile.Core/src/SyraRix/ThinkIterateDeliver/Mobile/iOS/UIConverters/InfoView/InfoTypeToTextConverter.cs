/*
 * Binding converter from an InfoViewType value to its display text. The target type, parameter and
 * culture are ignored, and the text comes from GetMessage.
 */
using System;
using System.Globalization;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Main;
using MvvmCross.Converters;

namespace SyraRix.ThinkIterateDeliver.Mobile.iOS.UIConverters.InfoView
{
	public class InfoTypeToTextConverter : MvxValueConverter<InfoViewType, string>
	{ 
		public InfoTypeToTextConverter()
		{
		}

		protected override string Convert(InfoViewType value, Type targetType, object parameter, CultureInfo culture)
		{
			return value.GetMessage();
		}
	}
}
