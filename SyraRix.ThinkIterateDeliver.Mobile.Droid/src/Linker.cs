/*
 * Holds methods that only touch members of Android widgets, MvvmCross types and the app's own
 * target bindings, so static references to those members exist for Xamarin linking. Each Include
 * takes an instance of a type and reads, assigns or subscribes to the members that bindings reach
 * only by reflection. The assignments write back the value just read or sit inside handlers, so
 * they change nothing.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using Google.Android.Material.BottomNavigation;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid
{
    /// <summary>
    /// This class is never actually executed, but when Xamarin linking is enabled it does how to ensure types and properties
    /// are preserved in the deployed app.
    /// </summary>
    public class Linker
    {
        /// <summary>
        /// This includes all types needed by our SyraRix.ThinkIterateDeliver.Mobile.Core project, particularly referenced MvvmCross classes.
        /// Use Custom Mode - Link Framework SDK Assemblies Only to track additional entities found in Mvvmcross and Core projects
        /// </summary>
        public void Include(ConsoleColor color)
        {
            // Referencing Write, WriteLine and the ForegroundColor getter and setter keeps those
            // Console members.
            Console.Write("");
            Console.WriteLine("");
            color = Console.ForegroundColor;
            Console.ForegroundColor = ConsoleColor.Red;
            Console.ForegroundColor = ConsoleColor.Yellow;
            Console.ForegroundColor = ConsoleColor.Magenta;
            Console.ForegroundColor = ConsoleColor.White;
            Console.ForegroundColor = ConsoleColor.Gray;
            Console.ForegroundColor = ConsoleColor.DarkGray;
        }
        public void Include(Button button)
        {
            // The Click subscription and the Text and Background self-assignments reference the
            // event and both accessors of each property that a Button binding may use.
            button.Click += delegate (object s, EventArgs e)
            {
                button.Text = $"{button.Text}";
            };
            button.Background = button.Background;
        }

        public void Include(CheckBox checkBox)
        {
            // References CheckedChange and both Checked accessors. The handler would flip the
            // value, but it exists only so these members are compiled in.
            checkBox.CheckedChange += delegate (object sender, CompoundButton.CheckedChangeEventArgs args)
            {
                checkBox.Checked = !checkBox.Checked;
            };
        }

        public void Include(Switch @switch)
        {
            @switch.CheckedChange += delegate (object sender, CompoundButton.CheckedChangeEventArgs args)
            {
                @switch.Checked = !@switch.Checked;
            };
        }

        public void Include(Android.Views.View view)
        {
            view.Click += delegate (object s, EventArgs e)
            {
                view.ContentDescription = $"{view.ContentDescription}";
            };
        }

        public void Include(ImageView view)
        {
            // Passing ColorFilter back to SetColorFilter keeps the getter and the setter method
            // behind the ColorFilter binding.
            view.SetColorFilter(view.ColorFilter);
        }

        public void Include(TargetBindings.MvxImageViewDrawableTintColorBinding binding)
        {
            // The null arguments are never used. The expression exists so the (object,
            // PropertyInfo) constructor, which Setup registers only by type, stays in the build.
            binding = new TargetBindings.MvxImageViewDrawableTintColorBinding(null, null);
        }

        public void Include(TargetBindings.RichTextEditorFormattingChangedBinding binding)
        {
            binding = new TargetBindings.RichTextEditorFormattingChangedBinding(null);
        }

        public void Include(EditText text)
        {
            text.BackgroundTintList = text.BackgroundTintList;
            text.SetHintTextColor(text.HintTextColors);
        }

        public void Include(Google.Android.Material.TextField.TextInputLayout text)
        {
            // Hint text appearance has no readable property to echo back, so a call with resource
            // id 0 references the setter instead.
            text.SetHintTextAppearance(0);
        }

        public void Include(TextView text)
        {
            text.TextChanged += delegate (object sender, Android.Text.TextChangedEventArgs args)
            {
                text.Text = $"{text.Text}";
            };
            text.Hint = $"{text.Hint}";
        }

        public void Include(CheckedTextView text)
        {
            text.TextChanged += delegate (object sender, Android.Text.TextChangedEventArgs args)
            {
                text.Text = $"{text.Text}";
            };
            text.Hint = $"{text.Hint}";
        }

        public void Include(CompoundButton cb)
        {
            cb.CheckedChange += delegate (object sender, CompoundButton.CheckedChangeEventArgs args)
            {
                cb.Checked = !cb.Checked;
            };
        }

        public void Include(SeekBar sb)
        {
            sb.ProgressChanged += delegate (object sender, SeekBar.ProgressChangedEventArgs args)
            {
                // References the Progress getter and setter plus ProgressChanged for SeekBar
                // bindings.
                sb.Progress = sb.Progress + 1;
            };
        }

        public void Include(Android.App.Activity act)
        {
            act.Title = $"{act.Title}";
        }

        public void Include(System.Collections.Specialized.INotifyCollectionChanged changed)
        {
            changed.CollectionChanged +=
                (object s, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) =>
                {
                    // Interpolating every NotifyCollectionChangedEventArgs property references all
                    // of them at once, and the resulting string is discarded.
                    string preserve = $"{e.Action}{e.NewItems}{e.NewStartingIndex}{e.OldItems}{e.OldStartingIndex}";
                };
        }

        public void Include(ICommand command)
        {
            // Covers the three ICommand members that bindings use: CanExecuteChanged, CanExecute
            // and Execute.
            command.CanExecuteChanged += (s, e) =>
            {
                if (command.CanExecute(null))
                    command.Execute(null);
            };
        }

        public void Include(MvvmCross.IoC.MvxPropertyInjector injector)
        {
            // Referencing the parameterless constructor of MvxPropertyInjector keeps that
            // constructor in the build.
            injector = new MvvmCross.IoC.MvxPropertyInjector();
        }

        public void Include(INotifyPropertyChanged changed)
        {
            changed.PropertyChanged +=
                (object sender, PropertyChangedEventArgs e) =>
                {
                    // Subscribing to PropertyChanged and reading PropertyName keeps both members.
                    string preserve = e.PropertyName;
                };
        }
    }
}
