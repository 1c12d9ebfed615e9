<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="OnCallPlanning" %>
<%@ Register TagPrefix="uc" TagName="ActionButton" Src="~/ActionButton.ascx" %>
<%@ Register TagPrefix="uc" TagName="ItemTileControl" Src="~/controls/ItemTileControl.ascx" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server">
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <asp:HiddenField ID="CurrentTeamNameValue" runat="server" />
            <asp:HiddenField ID="CurrentPlanIDValue" runat="server" />
            <asp:HiddenField ID="CurrentTeamIDValue" runat="server" />
            <asp:HiddenField ID="CurrentDateValue" runat="server" />
            <asp:HiddenField ID="HasPlanningPermissions" runat="server" />
            <asp:HiddenField ID="HasSettingsPermissions" runat="server" />
            <asp:HiddenField ID="HasStandInPlanningPermissions" runat="server" />
            <asp:Panel ID="m_panelHeader" runat="server"><ea:HeaderControl ID="m_header" runat="server" /></asp:Panel>
            <asp:HyperLink ID="m_linkHeadline" runat="server" />
            <asp:Label ID="Headline" runat="server" />
            <asp:Label ID="OnCallTimesValue" runat="server" />
            <asp:Label ID="Label4" runat="server" />
            <asp:Panel ID="PanelHandoverTime" runat="server"><asp:Label ID="HandoverTimeValue" runat="server" /></asp:Panel>
            <asp:Panel ID="PanelPlannedUntil" runat="server"><asp:Label ID="PlannedUntilValue" runat="server" /></asp:Panel>
            <asp:Panel ID="PanelFirstGap" runat="server"><asp:Label ID="GapsOnValue" runat="server" /></asp:Panel>
            <asp:Repeater ID="TeamMemberRepeater" runat="server" OnItemDataBound="TeamMemberRepeater_ItemDataBound">
                <ItemTemplate>
                    <div><%# Eval("Name") %> <%# GetUserDescription((int?)Eval("NumberShifts")) %></div>
                </ItemTemplate>
                <FooterTemplate>
                    <asp:Label ID="EmptyTeamMembers" runat="server" Visible="false" />
                </FooterTemplate>
            </asp:Repeater>
            <div id="divAutoRotation" runat="server"><uc:ItemTileControl ID="AutoRotationEntry" runat="server" /></div>
            <img id="SwitchPrevMonth" runat="server" alt="" />
            <img id="SwitchNextMonth" runat="server" alt="" />
            <asp:Label ID="m_lblGotoMonthView" runat="server" />
            <asp:Label ID="m_lblGotYearView" runat="server" />
            <uc:ActionButton ID="ButtonEditRotation" runat="server" />
            <uc:ActionButton ID="ButtonFillGap" runat="server" />
            <uc:ActionButton ID="ButtonDelete" runat="server" />
            <uc:ActionButton ID="ButtonStandInCancel" runat="server" />
            <uc:ActionButton ID="ButtonStandInSave" runat="server" />
            <uc:ActionButton ID="ButtonStandInDelete" runat="server" />
            <asp:HiddenField ID="OptionAutosnap" runat="server" />
            <asp:HiddenField ID="OptionNotifyOnGap" runat="server" />
            <asp:HiddenField ID="OptionMembersCanPlanStandIns" runat="server" />
            <asp:HiddenField ID="OptionReadonlyPastShifts" runat="server" />
            <asp:CheckBox ID="CheckBoxAutosnap" runat="server" />
            <asp:CheckBox ID="CheckBoxNotifyOnGap" runat="server" />
            <asp:TextBox ID="TextboxNotifyOnGapValue" runat="server" />
            <asp:CheckBox ID="CheckBoxMembersCanPlanStandIns" runat="server" />
            <asp:CheckBox ID="CheckBoxReadonlyPastShifts" runat="server" />
            <uc:ActionButton ID="Cancel" runat="server" />
            <uc:ActionButton ID="Save" runat="server" />
            <asp:HiddenField ID="Is24x7OnCall" runat="server" />
            <asp:HiddenField ID="HandoverTime" runat="server" />
            <asp:HiddenField ID="CurrentView" runat="server" />
            <asp:Label ID="m_lblHeadlineOnCallTimesDialog" runat="server" />
            <asp:Label ID="TimesDialogSubHeadlineTimezone" runat="server" />
            <asp:Literal ID="Literal5" runat="server" />
            <asp:Literal ID="Literal6" runat="server" />
            <asp:Label ID="m_lblHeadlineHolidaysDialog" runat="server" />
            <asp:Label ID="Label2" runat="server" />
            <ea:CalendarYearControl ID="m_calendarMarkHolidays" runat="server" />
            <uc:ActionButton ID="m_btMarkHolidayCancel" runat="server" />
            <uc:ActionButton ID="m_btMarkHolidaySave" runat="server" />
            <asp:Label ID="m_lblHeadlineRotationDialog" runat="server" />
            <asp:TextBox ID="tbDutyLength" runat="server" />
            <ajax:FilteredTextBoxExtender ID="tbDutyLength_Extender" runat="server" TargetControlID="tbDutyLength" FilterType="Numbers" />
            <asp:TextBox ID="tbRotationEnd" runat="server" />
            <uc:ActionButton ID="Back" runat="server" PostBackBehaviour="true" OnClick="BackButton_Click" />
            <uc:ActionButton ID="ButtonRotationCancel" runat="server" />
            <uc:ActionButton ID="ButtonRotationSave" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
