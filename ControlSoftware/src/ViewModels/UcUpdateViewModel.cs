/*
 * Holds what an update notice shows: the running version, the offered version, its release notes
 * and a link. The nested UpdateModel is the JSON shape that describes an available update.
 */
using Newtonsoft.Json;
using System;
using System.Windows;


namespace ControlSoftware.ViewModels
	{
	public class UcUpdateViewModel : DevExpress.Mvvm.ViewModelBase
		{
		public string CurrentVersion
			{
			get => GetValue<string>();
			set => SetValue( value );
			}

		public string Version
			{
			get => GetValue<string>();
			set => SetValue( value );
			}

		public string ReleaseNotes
			{
			get => GetValue<string>();
			set => SetValue( value );
			}

		/// <summary>
		/// Computed on each read: null or empty notes give Collapsed, anything else gives Visible.
		/// </summary>
		public Visibility ReleaseNoteVisibility
			{
			get
				{
				if( string.IsNullOrEmpty( ReleaseNotes ) ) return Visibility.Collapsed;
				else return Visibility.Visible;
				}

			}

		/// <summary>
		/// Set only from within the assembly; starts empty rather than null.
		/// </summary>
		public string LinkUrl { get; internal set; } = string.Empty;

		public UcUpdateViewModel()
			{

			}

		internal class UpdateModel
			{
			/// <summary>
			/// Strips every "V" and parses the rest as System.Version, so "V1.2.3" gives 1.2.3;
			/// text that is not a valid version throws when this is read.
			/// </summary>
			public Version VersionObject => new Version( Version.Replace( "V", "" ) );

			/// <summary>
			/// Newtonsoft throws during deserialization when this or DownloadLink is missing from
			/// the JSON.
			/// </summary>
			[JsonRequired]
			public string Version { get; set; } = string.Empty;

			[JsonRequired]
			public string DownloadLink { get; set; } = string.Empty;

			public string ReleaseNotes { get; set; } = string.Empty;
			}
		}
	}
