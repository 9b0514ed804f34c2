/*
 * A user's profile as read from JSON, plus display-only members that Newtonsoft skips.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Newtonsoft.Json;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models;

public class UserProfile
{
    public Guid Id { get; set; }

    public string FirstName { get; set; }

    public string LastName { get; set; }

    public string MiddleName { get; set; }

    public string JobTitle { get; set; }

    public string Email { get; set; }

    public string ProfileImageUrl { get; set; }

    [JsonProperty(PropertyName = "isExternal")]
    public bool IsExternal { get; set; }

    public bool IsActive { get; set; }

    public Guid OfficeId { get; set; }

    public string Location { get; set; }

    /// <summary>
    /// Bound to the JSON key "IdeaCount", so the property name and the payload key differ.
    /// </summary>
    [JsonProperty(PropertyName = "IdeaCount")]
    public int IdeasCount { get; set; }

    /// <summary>
    /// Joins first, middle and last names and collapses each whitespace run to one space, so "Ann",
    /// null, "Lee" gives "Ann Lee". Leading and trailing spaces are not trimmed, so a null
    /// FirstName gives " Lee".
    /// </summary>
    [JsonIgnore]
    public string FullName => Regex.Replace($"{FirstName} {MiddleName} {LastName}", @"\s+", " ");

    [JsonIgnore]
    public string ModifiedBy { get; set; }

    [JsonIgnore]
    public string AvatarUrl { get; set; }

    [JsonIgnore]
    public int CountOfIdea { get; set; }

    /// <summary>
    /// Each read returns a new command that does nothing.
    /// </summary>
    [JsonIgnore]
    public ICommand EmptyCommand { get => new MvxCommand(() => { }); }

}
