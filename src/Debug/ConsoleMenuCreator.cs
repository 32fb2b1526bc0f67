/*
 * Builds a fading debug dialog with one button per console command plus a Back button, laid out
 * for a 960x544 or 544x960 screen. The constructor creates the widgets, then wires each command
 * button to DebugInfo.DebugConsoleMan.LaunchDebugConsole with that button's position in the
 * command list. Button order therefore has to match the order in which the manager stores its
 * commands. ShowConsole toggles visibility through the _isVisible flag, and HideConsole hides the
 * dialog only when that flag says it is up.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using Sce.PlayStation.HighLevel.UI;

namespace HillsOfGloryPSM.Debug
{
	using Button = Sce.PlayStation.HighLevel.UI.Button;

	public class ConsoleMenuCreator : Dialog
	{
		/// <summary>
		/// The command-button grid holds three buttons per row and five rows, so at most 15 buttons
		/// get a position.
		/// </summary>
		const int i_Column = 3;
		const int i_Lines = 5;

		// UI fields
		private UIColor _textColor;
		private LayoutOrientation _currentLayoutOrientation;

		// Menu fields
		private bool _isVisible = false;

		// Widgets
		private Button Button_Back  = null;

		// Buttons
		private List<Button> _buttonList = null;

		public ConsoleMenuCreator( List<ConsoleCommandData> commands )
		{
			_buttonList = new List<Button>( commands.Count );

			// Create all widgets
			InitializeWidget(commands, LayoutOrientation.Horizontal );

			Button_Back.ButtonAction += new System.EventHandler<Sce.PlayStation.HighLevel.UI.TouchEventArgs>( ( sender, e ) => Hide( ) );
			int index = 0;
			foreach( var item in _buttonList )
			{
				// Copies the loop counter so each handler keeps its own index; capturing index
				// directly would give every button the final count.
				int element = index;
				item.ButtonAction += delegate(object sender, Sce.PlayStation.HighLevel.UI.TouchEventArgs e) { DebugInfo.DebugConsoleMan.LaunchDebugConsole(element); };
				index++;
			}
		}

		/// <summary>
		/// _textColor is assigned first because CreateButtons reads it for every button. The layout
		/// runs only after all buttons exist, since it positions the contents of _buttonList.
		/// </summary>
		private void InitializeWidget(List<ConsoleCommandData> commands, LayoutOrientation orientation)
		{
			// UI Initialize
			_textColor = new UIColor( 0.0f, 0.0f, 0.0f, 1.0f );

			// Back Button
			this.Button_Back = new Button();
			this.Button_Back.Name = "Button_Back";
			this.Button_Back.TextColor = _textColor;

			// Font Used
			this.Button_Back.TextFont = new UIFont( FontAlias.System, 25, FontStyle.Regular );
			this.Button_Back.Style = ButtonStyle.Default;
			this.Button_Back.Text = "Back";
			this.BackgroundStyle = DialogBackgroundStyle.Default;
			this.CustomBackgroundNinePatchMargin = new NinePatchMargin( 34, 34, 34, 34 );
			this.CustomBackgroundColor =  new UIColor( 0.0f, 0.0f, 0.0f, 0.0f );

			foreach( ConsoleCommandData data in commands )
			{
				CreateButtons( data );
			}
			
			this.ShowEffect = new FadeInEffect() { Time = 100 };
			this.HideEffect = new FadeOutEffect() { Time = 100 };

			// Set the layout orientation
			SetWidgetLayout(orientation);

			// Add to Dialog
			this.AddChildLast(this.Button_Back);
			foreach( var item in _buttonList )
			{
				this.AddChildLast(item);
			}
		}

		private void CreateButtons(ConsoleCommandData data)
		{
			Button button = new Button();
			// Names use the list size before Add, so they run CommandButton_0, CommandButton_1 and
			// so on in command order.
			button.Name = "CommandButton_" + _buttonList.Count;
			// The caption is the same name the manager later looks up as a method by reflection.
			button.Text = data.FunctionToCall;
			button.Style = ButtonStyle.Default;
			button.TextFont = new UIFont( FontAlias.System, 25, FontStyle.Regular );
			button.TextColor = _textColor;
			button.Visible = true;
			button.SetSize(214.0f, 56.0f);
			button.Anchors = Anchors.None;
			_buttonList.Add( button );
		}

		private void setButtonPosition(float x, float y)
		{
			int col = 0;
			int line = 0;
			for( int i = 0; i < _buttonList.Count && i < (i_Column * i_Lines); ++i )
			{
				Button button = _buttonList[i];
				button.SetPosition( (10.0f + (line*(x + 30.0f)) ), (10.0f + (col*(y + 30.0f)) ) );
				if(line >= i_Column - 1)
				{
					if( col <= i_Lines )
					{
						col++;
						line = 0;
					}
				}
				else
					++line;
			}
		}

		/// <summary>
		/// Sizes the dialog to the full screen for the given orientation and places the Back
		/// button; only the horizontal case also lays out the command grid.
		/// </summary>
		public void SetWidgetLayout(LayoutOrientation orientation)
		{
			switch(orientation)
			{
				case LayoutOrientation.Vertical:
				{
					// Root container
					this.SetPosition(0.0f, 0.0f);
					this.SetSize(544.0f, 960.0f);
					this.Anchors = Anchors.None;
					
					// Back Button
					this.Button_Back.SetPosition(392.0f, 416.0f);
					this.Button_Back.SetSize(214.0f, 56.0f);
					this.Button_Back.Anchors = Anchors.None;
					this.Button_Back.Visible = true;

				}
				break;

				case LayoutOrientation.Horizontal:
				{
					// Root container
					this.SetPosition(0.0f, 0.0f);
					this.SetSize(960.0f, 544.0f);
					this.Anchors = Anchors.None;
					
					// Back Button
					this.Button_Back.SetPosition(373.0f, 460.0f);
					this.Button_Back.SetSize(214.0f, 56.0f);
					this.Button_Back.Anchors = Anchors.None;
					this.Button_Back.Visible = true;

					this.setButtonPosition(214.0f, 56.0f);
				}
				break;
			}

			_currentLayoutOrientation = orientation;
		}

		/// <summary>
		/// Acts as a toggle: a second call while the dialog is shown hides it instead of showing it
		/// again.
		/// </summary>
		public void ShowConsole()
		{
			if( _isVisible )
				HideConsole();
			else
			{
				_isVisible = true;
				this.Show();
			}
		}

		public void HideConsole()
		{
			if( !_isVisible)
				return;

			_isVisible = false;
			this.Hide();
		}

		private void onShowing(object sender, System.EventArgs e)
		{
			switch(_currentLayoutOrientation)
			{
				case LayoutOrientation.Vertical:
				{
				}
				break;

				case LayoutOrientation.Horizontal:
				{
				}
				break;
			}
		}
		
		private void onShown(object sender, System.EventArgs e)
		{
			switch(_currentLayoutOrientation)
			{
				case LayoutOrientation.Vertical:
				{
				}
				break;

				case LayoutOrientation.Horizontal:
				{
				}
				break;
			}
		}
	}
}
