/*
 * Adapts a managed Action<View> to Android's View.IOnClickListener, running it with the clicked
 * view; a null action makes clicks do nothing.
 */
using System;
using Android.Views;

namespace DorbeRel.MaterialCalendarViewLib
{
	sealed class MyViewOnClickListener:
        Java.Lang.Object, View.IOnClickListener
    {
        readonly Action<View> _actionOnClick;

        public MyViewOnClickListener(Action<View> actionOnClick)
        {
            _actionOnClick = actionOnClick;
        }

        public void OnClick(View v) 
        { 
            _actionOnClick?.Invoke (v); 
        }
    }
}
