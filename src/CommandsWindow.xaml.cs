/*
 * Shows a fixed list of in-game chat commands with their descriptions and lets the user filter it
 * from a search box. Each text change trims the query, matches it case-insensitively against both
 * the command and its description, and rebinds the list to a new filtered copy. The count label is
 * rewritten alongside every rebinding. An empty query restores the full list.
 */
using System.Windows;
using System.Windows.Controls;

namespace PellaDor;

public partial class CommandsWindow : Window
{
    /// <summary>
    /// The catalogue is built once and never changed afterwards, so its count stays constant.
    /// Entries appear in this order, and filtered results keep the same order because FindAll
    /// preserves it.
    /// </summary>
    private readonly System.Collections.Generic.List<PlayerCommand> _all = new()
    {
        new PlayerCommand { Command = "/f [pontos]",        Description = "Adiciona pontos em Força." },
        new PlayerCommand { Command = "/a [pontos]",        Description = "Adiciona pontos em Agilidade." },
        new PlayerCommand { Command = "/v [pontos]",        Description = "Adiciona pontos em Vitalidade." },
        new PlayerCommand { Command = "/e [pontos]",        Description = "Adiciona pontos em Energia." },
        new PlayerCommand { Command = "/c [pontos]",        Description = "Adiciona pontos em Comando (Dark Lord)." },
        new PlayerCommand { Command = "/readd",             Description = "Redistribui todos os pontos de status." },
        new PlayerCommand { Command = "/remaster",          Description = "Redistribui a árvore de Master Skills." },
        new PlayerCommand { Command = "/reset",             Description = "Reseta o personagem (não perde itens). Nível: 450 Normal, 360 Bronze, 330 Prata, 300 Ouro." },
        new PlayerCommand { Command = "/reset auto",        Description = "Reseta automaticamente ao atingir o nível exigido." },
        new PlayerCommand { Command = "/mreset",            Description = "Master Reset: zera os resets e concede pontos extras." },
        new PlayerCommand { Command = "/evo",               Description = "Evolui a classe do personagem (ex.: Dark Knight para Blade)." },
        new PlayerCommand { Command = "/classe [tipo]",     Description = "Troca de classe do personagem." },
        new PlayerCommand { Command = "/quest",             Description = "Comandos de quest do servidor." },
        new PlayerCommand { Command = "/move [mapa]",       Description = "Teleporta para um mapa." },
        new PlayerCommand { Command = "/bau [nº]",          Description = "Alterna entre os warehouses do personagem." },
        new PlayerCommand { Command = "/abrirbau",         Description = "Abre o baú (warehouse) em qualquer lugar." },
        new PlayerCommand { Command = "/info [jogador]",    Description = "Mostra o status de um personagem." },
        new PlayerCommand { Command = "/ajuda",             Description = "Invoca o NPC de ajuda (custa 10 WCoinC)." },
        new PlayerCommand { Command = "/limparinv",         Description = "Limpa o inventário." },
        new PlayerCommand { Command = "/pack [tipo] [qtd]", Description = "Empacota jóias para economizar espaço." },
        new PlayerCommand { Command = "/unpack [tipo] [qtd]", Description = "Desempacota as jóias empacotadas." },
        new PlayerCommand { Command = "/lock [senha]",      Description = "Trava os itens do inventário (evita mover/trocar)." },
        new PlayerCommand { Command = "/unlock [senha]",    Description = "Destrava os itens do inventário." },
        new PlayerCommand { Command = "/pick [tipo]",       Description = "Coleta itens automaticamente." },
        new PlayerCommand { Command = "/mudarnome",         Description = "Renomeia o personagem (custa 10 WCoinC)." },
        new PlayerCommand { Command = "/top [tipo]",        Description = "Mostra o ranking (top) de jogadores." },
        new PlayerCommand { Command = "/post [mensagem]",   Description = "Envia uma mensagem para o servidor inteiro (delay menor para VIPs)." },
        new PlayerCommand { Command = "/re [on|off|auto]",  Description = "Sistema de pedidos (requests) do jogo." },
        new PlayerCommand { Command = "/marry to [jogador]", Description = "Casa com outro jogador." },
        new PlayerCommand { Command = "/war [guilda]",      Description = "Desafia outra guilda para guerra." },
        new PlayerCommand { Command = "/soccer [guilda]",   Description = "Desafia outra guilda para o evento de futebol." },
        new PlayerCommand { Command = "/setparty [senha]",  Description = "Cria uma party protegida por senha." },
        new PlayerCommand { Command = "/joinparty [senha]", Description = "Entra em uma party protegida por senha." },
        new PlayerCommand { Command = "/resp [msg]",        Description = "Responde no evento de quiz do servidor." },
        new PlayerCommand { Command = "/participar",        Description = "Entra em um evento em andamento." },
        new PlayerCommand { Command = "/queroir",           Description = "Vai para o evento Pega-Pega (Run and Catch)." },
        new PlayerCommand { Command = "/king",              Description = "Participa do evento Rei do MU (toma o trono)." },
        new PlayerCommand { Command = "/presente",          Description = "Recebe o item de presente do servidor (limite de usos)." },
        new PlayerCommand { Command = "/pk",                Description = "Limpa o status de assassino (PK)." },
        new PlayerCommand { Command = "/offpvp",           Description = "Desativa o PvP do personagem (custa 10 WCoinC)." },
        new PlayerCommand { Command = "/store [tipo]",      Description = "Abre a loja custom do servidor." },
        new PlayerCommand { Command = "/offstore",          Description = "Abre a loja custom offline (venda offline)." },
        new PlayerCommand { Command = "/attack [skill] [buff]", Description = "Inicia o ataque automático com skill e buff." },
        new PlayerCommand { Command = "/offattack",       Description = "Inicia o ataque automático offline." },
    };

    public CommandsWindow()
    {
        // This must run before the next lines, because CommandsList and CountText are only
        // assigned by InitializeComponent and would otherwise be null.
        InitializeComponent();
        // The list is bound directly with no view or copy, so the search handler rebinds
        // ItemsSource instead of filtering in place.
        CommandsList.ItemsSource = _all;
        CountText.Text = $"{_all.Count} comandos disponíveis";
    }

    private void SearchBox_TextChanged(object sender, TextChangedEventArgs e)
    {
        // Trimming makes a query of only spaces count as empty, so typing "   " shows the full
        // list again instead of matching every description that contains a space.
        var filter = SearchBox.Text.Trim();
        if (string.IsNullOrEmpty(filter))
        {
            CommandsList.ItemsSource = _all;
            CountText.Text = $"{_all.Count} comandos disponíveis";
            return;
        }

        // Matching is an ordinal substring test on either field with no accent folding. For
        // example, "bau" matches "/bau [nº]" and "/abrirbau" but not the description containing
        // "baú", giving "2 de 44 comandos".
        var filtered = _all.FindAll(c =>
            c.Command.IndexOf(filter, System.StringComparison.OrdinalIgnoreCase) >= 0 ||
            c.Description.IndexOf(filter, System.StringComparison.OrdinalIgnoreCase) >= 0);
        // A new list is bound on every keystroke, so the control rebuilds its items each time
        // rather than observing changes.
        CommandsList.ItemsSource = filtered;
        CountText.Text = $"{filtered.Count} de {_all.Count} comandos";
    }

    /// <summary>
    /// Closing only dismisses this window and needs no cleanup, since the command list is held only
    /// in memory.
    /// </summary>
    private void CloseButton_Click(object sender, RoutedEventArgs e) => Close();
}
