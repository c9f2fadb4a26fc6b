/*
 * Code-behind for the WPF panel where the user picks, adds, removes and edits AI connections and
 * their API keys, in either completion or image mode. Each handler edits the connection objects
 * held by AiConnectionConfigurationControlModel. That model's ActiveConnection and Connections
 * resolve against the shared addin configuration according to AiOperationMode. After a change the
 * handlers raise property notifications or rebind the list by hand, then call UpdateApiKeyDisplay.
 * That call refreshes the key watermark and comes back into UpdateDisplayControls to show the
 * panels that fit the connection's provider.
 */
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using MarkdownMonster;
using MarkdownMonster.Helpers;
using MarkdownMonster.Windows;
using Westwind.AI.Configuration;
using Westwind.Utilities;
using Button = System.Windows.Controls.Button;
using Control = System.Windows.Controls.Control;
using MessageBox = System.Windows.MessageBox;
using UserControl = System.Windows.Controls.UserControl;

namespace OpenAiAddin.Configuration;
public partial class AiConnectionConfigurationControl : UserControl
{
    /// <summary>
    /// Resolved from the visual tree on each read, so it is null until the control sits inside an
    /// OpenAiConfigurationForm.
    /// </summary>
    public OpenAiConfigurationForm Window => System.Windows.Window.GetWindow(this) as OpenAiConfigurationForm;

    public AiConnectionConfigurationControlModel Model { get; set; }

    /// <summary>
    /// Reads and writes go straight through to the model, so a mode assigned after construction
    /// lands in the object the bindings use.
    /// </summary>
    public AiOperationModes AiOperationMode
    {
        get => Model.AiOperationMode;
        set => Model.AiOperationMode = value;
    }


    public AiConnectionConfigurationControl()
    {
        InitializeComponent();

        Model = new AiConnectionConfigurationControlModel(Window, this);
        // DataContext is set only when the dispatcher runs background-priority work, so a mode
        // assigned right after construction is already in place when the bindings first evaluate.
        Dispatcher.InvokeAsync(() =>
        {
            Model.AiOperationMode = AiOperationMode;
            DataContext = Model;
        },
        System.Windows.Threading.DispatcherPriority.Background).Task.FireAndForget();
    }

    private void TextChatApiKey_PasswordChanged(object sender, RoutedEventArgs e)
    {
        if (Model.ActiveConnection == null)
            return;

        string apiKey = TextChatApiKey.Password ?? string.Empty;
        bool keyChanged = apiKey != Model.ActiveConnection.ApiKey;

        // The key goes to the image connection in image mode and to the chat connection otherwise.
        // The watermark refresh runs only when the typed text differs from the stored key.
        if (Model.IsImageMode)
            Model.ChatConfiguration.ActiveImageConnection.ApiKey = apiKey;
        else 
            Model.ActiveConnection.ApiKey = apiKey;

        if (keyChanged)
        {
            Model.UpdateApiKeyDisplay();
        }
    }

    private void ButtonValidateApiKey_Click(object sender, RoutedEventArgs e)
    {
        if (Model.ActiveConnection == null)
            return;

          var apiKey = Model.IsImageMode ? 
                      Model.ChatConfiguration.ActiveImageConnection.ApiKey : 
                      Model.ActiveConnection.ApiKey;

        // An empty password box keeps the stored key, so clicking with nothing typed saves the
        // current value again rather than clearing it.
        var newKey = string.IsNullOrEmpty(TextChatApiKey.Password)
                        ? apiKey
                        : TextChatApiKey.Password;

        Model.ActiveConnection.ApiKey = newKey;

        Model.Window.Status.ShowStatusSuccess("OpenAI API key is valid.");

        Model.UpdateApiKeyDisplay();
    }


    private void ButtonClearApiKey_Click(object sender, RoutedEventArgs e)
    {
        // Clears the key on whichever connection the mode points at, and empties the password box
        // too, so the watermark then reports that no key is set.
        if (Model.IsImageMode)
        {
            if (Model.ChatConfiguration.ActiveImageConnection == null) 
                return;
            Model.ChatConfiguration.ActiveImageConnection.ApiKey = string.Empty;
        }
        else
        {
            if (Model.ChatConfiguration.ActiveConnection == null) 
                return;
            Model.ChatConfiguration.ActiveConnection.ApiKey = string.Empty;
        }
            
        
        TextChatApiKey.Password  = string.Empty;
        Model.UpdateApiKeyDisplay();
    }


   

    private void ButtonRemoveConnection_Click(object sender, RoutedEventArgs e)
    {
        if (Model.ActiveConnection == null)
            return;

        if (MessageBox.Show("Are you sure you want to remove this connection:\n\n* " +
                            Model.ActiveConnection.Name, "Remove Connection",
                MessageBoxButton.YesNo, MessageBoxImage.Question) ==
            MessageBoxResult.Yes)
        {
            // After removal the selection for the current mode falls back to index 0 of the
            // configuration.
            Model.ChatConfiguration.Connections.Remove(Model.ActiveConnection);
            if (Model.IsImageMode)
            {
                Model.ChatConfiguration.ActiveImageConnectionIndex = 0;
            }
            else
            {
                Model.ChatConfiguration.ActiveConnectionIndex = 0;
            }
                
            // Connections returns a newly filtered list on each read, so ItemsSource is first set
            // to null to make the list rebuild from the new one.
            ListConnections.ItemsSource = null;
            ListConnections.ItemsSource = Model.Connections;
            Model.OnPropertyChanged(nameof(Model.ActiveConnection));
            Model.OnPropertyChanged(nameof(Model.Connections));

            Model.UpdateApiKeyDisplay();
            Model.OnPropertyChanged(nameof(Model.Connections));
        }
    }

    private void ButtonAddConnection_Click(object sender, RoutedEventArgs e)
    {

        // Both the add button and its context menu items call this handler. A button click only
        // opens the menu and gives it the model as DataContext; a menu item click creates the
        // connection.
        var btn = sender as Button;
        var menuItem = sender as MenuItem;

        // hydrates command with Model binding which allows command to be disabled
        // with the button
        if (menuItem == null)
        {            
            btn.ContextMenu.IsEnabled = true;
            btn.ContextMenu.IsOpen = true;
            btn.ContextMenu.DataContext = Model;
            
            return;
        }

        // The provider name comes from the sender's Tag, with "OpenAi" used when no Tag string is
        // set.
        string tag = btn?.Tag as string;
        if (tag == null)
            tag = menuItem?.Tag as string;
        if (tag == null)
            tag = "OpenAi";

        // The connection is created as an image connection when this control is in image mode.
        var newConnection = OpenAiConnection.Create(tag, AiOperationMode == AiOperationModes.Image);

        Model.ChatConfiguration.Connections.Add(newConnection);
        Model.ActiveConnection = newConnection;

        ListConnections.ItemsSource = Model.Connections;
        Model.OnPropertyChanged(nameof(Model.Connections));
        Model.OnPropertyChanged(nameof(Model.ActiveConnection));

        UpdateDisplayControls(newConnection.ProviderMode);
        Model.UpdateApiKeyDisplay();

    }

    /// <summary>
    /// Every call first resets the panels to the OpenAI layout: model id and key shown, API version
    /// and endpoint template hidden. It then adjusts for the provider. Azure shows both extra
    /// panels, Local hides the key, PerplexityLabs shows only the endpoint template, and any other
    /// mode keeps the defaults.
    /// </summary>
    public void UpdateDisplayControls(AiProviderModes providerMode)
    {
        PanelApiVersion.Visibility = Visibility.Collapsed;
        PanelEndPointTemplate.Visibility = Visibility.Collapsed;

        PanelModelId.Visibility = Visibility.Visible;
        PanelApiKey.Visibility = Visibility.Visible;
        

        switch (providerMode)
        {
            case AiProviderModes.OpenAi:
                break;
            case AiProviderModes.Azure:
                PanelApiVersion.Visibility = Visibility.Visible;
                PanelEndPointTemplate.Visibility = Visibility.Visible;
                break;
            case AiProviderModes.Local:
                PanelApiKey.Visibility = Visibility.Collapsed;
                break;
            case AiProviderModes.PerplexityLabs:
                PanelEndPointTemplate.Visibility = Visibility.Visible;
                break;
            default:
                break;
        }
    }

    private void ListConnections_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
    {
    }
}
