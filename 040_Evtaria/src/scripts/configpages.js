// The plainest client of the configuration pages (Config.aspx, ConfigDetails.aspx, ConfigExtra.aspx):
// it shows the data the page writes into the script and calls ConfigHandler.aspx's page methods.
var configPages = {
    call: function (method, data, done) {
        var xhr = new XMLHttpRequest();
        xhr.open('POST', method.indexOf('/') >= 0 ? method : 'ConfigHandler.aspx/' + method, true);
        xhr.setRequestHeader('Content-Type', 'application/json; charset=utf-8');
        xhr.onreadystatechange = function () {
            if (xhr.readyState !== 4) return;
            var result = null;
            try { result = JSON.parse(xhr.responseText).d; } catch (e) { result = { Status: 'ERROR', StatusDescription: xhr.statusText }; }
            done(result || { Status: 'ERROR', StatusDescription: xhr.statusText });
        };
        xhr.send(JSON.stringify(data));
    },
    show: function (id, result) {
        var el = document.getElementById(id);
        if (!el) return;
        el.className = result.Status === 'OK' ? 'StatusOK' : 'StatusError';
        el.textContent = (result.StatusTitle ? result.StatusTitle + ': ' : '') + (result.StatusDescription || result.Status);
    },
    text: function (tag, text) { var el = document.createElement(tag); el.textContent = text == null ? '' : text; return el; },
    // One row per field: label, then an input that keeps the field's name.
    renderFields: function (table, fields) {
        for (var i = 0; i < fields.length; i++) {
            var f = fields[i], o = f.Options || {}, tr = document.createElement('tr'), td = document.createElement('td'), input;
            tr.appendChild(configPages.text('td', f.Label));
            if (f.Control === 'ControlDropDown') {
                input = document.createElement('select');
                if (o.MultiSelect) input.multiple = true;
                var chosen = (f.Value || '').split(';');
                for (var j = 0; j < (o.Values || []).length; j++) {
                    var opt = configPages.text('option', o.Values[j].Text);
                    opt.value = o.Values[j].Value;
                    opt.selected = chosen.indexOf(opt.value) >= 0;
                    input.appendChild(opt);
                }
            } else if (f.Control === 'ControlCheckBox' || f.Control === 'ControlSliderBool' || f.Control === 'ControlSliderBoolean') {
                input = document.createElement('input');
                input.type = 'checkbox';
                input.checked = /^(true|1|yes)$/i.test(f.Value || '');
                input.setAttribute('data-style', /^[01]$/.test(f.Value || '') ? 'number' : 'word');
            } else if (f.Control === 'ControlLabel' || f.Control === 'ControlLink' || f.Control === 'ControlTable') {
                input = configPages.text('span', f.Control === 'ControlLink' ? o.Text : f.Value);
            } else {
                input = document.createElement('input');
                input.type = o.IsPassword ? 'password' : 'text';
                input.value = f.Value == null ? '' : f.Value;
                if (o.MaxLength) input.maxLength = o.MaxLength;
            }
            input.name = f.Name;
            input.id = table.id + '_' + f.Name;
            if (o.Disabled) input.disabled = true;
            td.appendChild(input);
            tr.appendChild(td);
            table.appendChild(tr);
        }
    },
    // The values of the rendered fields as FieldNameValue[] (labels and links are not sent).
    values: function (table, fields) {
        var list = [];
        for (var i = 0; i < fields.length; i++) {
            var f = fields[i], el = document.getElementById(table.id + '_' + f.Name);
            if (!el || el.tagName === 'SPAN') continue;
            var v;
            if (el.type === 'checkbox') v = el.getAttribute('data-style') === 'number' ? (el.checked ? '1' : '0') : (el.checked ? 'True' : 'False');
            else if (el.multiple) { v = []; for (var j = 0; j < el.options.length; j++) if (el.options[j].selected) v.push(el.options[j].value); v = v.join(';'); }
            else v = el.value;
            list.push({ Name: f.Name, Value: v });
        }
        return list;
    },
    renderActions: function (div, actions, selection) {
        div.innerHTML = '';
        for (var i = 0; i < (actions || []).length; i++) {
            var a = actions[i];
            if (!a.Visible && !(selection && a.Id)) continue;
            var b = configPages.text('button', a.Text);
            b.type = 'button';
            b.setAttribute('data-action', a.Action);
            b.setAttribute('data-confirm', a.ConfirmationText || '');
            b.onclick = function () {
                var c = this.getAttribute('data-confirm');
                if (c && !window.confirm(c)) return;
                eval(this.getAttribute('data-action'));
            };
            div.appendChild(b);
        }
    }
};

// Config.aspx: the configured items of one configuration type.
var m_configOverview = {
    init: function (data, actions) {
        this.data = data; this.actions = actions;
        var table = document.getElementById('configItems');
        var items = data && data.ConfigItems ? data.ConfigItems : {};
        var any = false;
        for (var key in items) {
            any = true;
            var it = items[key], tr = document.createElement('tr'), td = document.createElement('td');
            var cb = document.createElement('input'); cb.type = 'checkbox'; cb.value = it.Id; cb.className = 'configItemSelect';
            cb.onclick = function () { m_configOverview.selectionChanged(); };
            td.appendChild(cb); tr.appendChild(td);
            td = document.createElement('td');
            var a = configPages.text('a', it.Name); a.href = it.Url || '#'; td.appendChild(a); tr.appendChild(td);
            tr.appendChild(configPages.text('td', it.IsActive ? 'active' : 'inactive'));
            tr.appendChild(configPages.text('td', it.StatusDescription));
            table.appendChild(tr);
        }
        document.getElementById('configNoItems').style.display = any ? 'none' : '';
        this.selectionChanged();
    },
    selected: function () {
        var ids = [], boxes = document.querySelectorAll('input.configItemSelect');
        for (var i = 0; i < boxes.length; i++) if (boxes[i].checked) ids.push(parseInt(boxes[i].value, 10));
        return ids;
    },
    selectionChanged: function () { configPages.renderActions(document.getElementById('configActions'), this.actions, this.selected().length > 0); },
    redirect: function (url) { window.location.href = url; },
    run: function (method) {
        configPages.call(method, { configType: this.data.ConfigType, ids: this.selected() }, function (r) {
            configPages.show('configStatus', r);
            if (r.Status === 'OK') window.location.reload();
        });
    },
    actionDelete: function () { this.run('ActionDelete'); },
    actionActivate: function () { this.run('ActionActivate'); },
    actionDeactivate: function () { this.run('ActionDeactivate'); },
    actionCopy: function () { this.run('ActionCopy'); }
};

// ConfigDetails.aspx: one module's (or configuration item's) form.
var m_configManager = {
    init: function (form) {
        this.form = form;
        if (!form || !form.FormType) { document.getElementById('configStatus').textContent = 'No configuration form for this page.'; return; }
        document.getElementById('configTitle').textContent = form.Title || '';
        if (form.Status && form.Status !== 0 && form.StatusDescription) document.getElementById('configStatus').textContent = form.StatusDescription;
        configPages.renderFields(document.getElementById('configFields'), form.Fields || []);
        configPages.renderActions(document.getElementById('configActions'), form.Actions, false);
    },
    formId: function () { var f = this.form; return { ParentId: f.ParentId, Id: f.Id, ServiceId: f.ServiceId, FormType: f.FormType }; },
    values: function () { return configPages.values(document.getElementById('configFields'), this.form.Fields || []); },
    actionSave: function () {
        configPages.call('Save', { formId: this.formId(), formValues: this.values() }, function (r) { configPages.show('configStatus', r); });
    },
    actionSaveWebService: function () {
        configPages.call('SaveWebService', { formId: this.formId(), formValues: this.values() }, function (r) { configPages.show('configStatus', r); });
    },
    actionDeleteItem: function () {
        configPages.call('Delete', { formId: this.formId() }, function (r) {
            configPages.show('configStatus', r);
            if (r.Status === 'OK') history.back();
        });
    },
    actionUpdateParametersFromLastEvent: function () { configPages.show('configStatus', { Status: 'ERROR', StatusDescription: 'Not offered on this page.' }); },
    actionSaveSDKTemplate: function () { this.actionUpdateParametersFromLastEvent(); },
    actionDeleteSDKTemplate: function () { this.actionUpdateParametersFromLastEvent(); },
    actionDownloadDefaultTemplates: function () { this.actionUpdateParametersFromLastEvent(); },
    actionDownloadRemoteCLI: function () { this.actionUpdateParametersFromLastEvent(); },
    downloadTemplate: function () { this.actionUpdateParametersFromLastEvent(); }
};
