/* WAPI: the program's own functions over WPP (joined after the WPP script into chatTemplate.csv).
   A data function fills the array WPPHelper passes with one push of the whole result (WPPHelper polls its length). */
(function () {
  var W = window, P = W.WPP, sig = '', sigOn = false, st = P.chat.sendTextMessage, sf = P.chat.sendFileMessage;
  function id(n) { n = String(n); return n.indexOf('@') < 0 ? n.replace(/\D/g, '') + '@c.us' : n; }
  function num(s) { return String(s && s._serialized || s).replace('@c.us', ''); }
  function code(l) { return String(l).split('?')[0].replace(/\/+$/, '').split('/').pop(); }
  function put(a, l) { if (!a.length) a.push.apply(a, l); }
  function one(a, v) { return function () { put(a, [v]); }; }
  function exists(n) { return P.contact.queryExists(id(n)).then(function (r) { return !!r; }, function () { return false; }); }
  function cm(c) { return { number: num(c.id), name: c.name }; }
  // a list that may be empty: a single null then, as WPPHelper waits for at least one element
  function list(a, p) { p.then(function (l) { put(a, l.length ? l.map(cm) : [null]); }, one(a, null)); }
  function signed(t) { return sigOn && sig && t ? t + '\n\n' + sig : t; }
  // tagAll arrives as the text "True"/"False": mention every member of the group
  function men(to, t) {
    return String(t) != 'True' ? Promise.resolve({}) : P.group.getParticipants(to).then(function (l) {
      return { mentionedList: l.map(function (p) { return p.id._serialized; }) };
    }, function () { return {}; });
  }
  function file(to, d, c, f, x, o) {
    o.type = 'auto-detect'; o.caption = c; o.filename = f;
    if (x) { o.buttons = x.buttons; o.title = x.title; o.footer = x.footer; }
    return P.chat.sendFileMessage(to, d, o);
  }
  function text(to, t, o) { return P.chat.sendTextMessage(to, t, o); }
  function last(c) { return c.lastReceivedKey || {}; }
  var modes = { all: 'all', unread: 'unread', group: 'group', chat: 'personal', business: 'business', broadcast: 'broadcast', saved: 'contact', unsaved: 'non_contact' },
    picks = {
      official: function (c) { var k = P.contact.get(c.id); return c.id.user == '0' || !!(k && k.verifiedLevel >= 2); },
      'awaiting-reply': function (c) { return last(c).fromMe === true; },
      'needs-reply': function (c) { return last(c).fromMe === false; }
    };

  // every text (and caption) sent while the signature is enabled carries it
  P.chat.sendTextMessage = function (to, t, o) { return st(to, signed(t), o); };
  P.chat.sendFileMessage = function (to, d, o) { if (o && o.caption) o.caption = signed(o.caption); return sf(to, d, o); };

  W.WAPI = {
    isListReady: function (a) { if (P.isReady && P.conn.isMainReady()) put(a, [true]); },
    validateNumberInt: function (n, a) { exists(n).then(function (x) { put(a, [x]); }); },
    checkNumberStatus3: function (n, a) { exists(n).then(function (x) { put(a, [{ id: id(n), numberExists: x }]); }); },
    checkNumberStatus4: function (ns, a) {
      Promise.all(ns.map(function (n) { return exists(n).then(function (x) { return { id: id(n), status: x }; }); })).then(function (l) { put(a, l); });
    },
    queryExistsCustom: function (n, a) { P.contact.queryExists(id(n)).then(function (r) { put(a, [r ? r.wid.user : '']); }, one(a, '')); },
    findChatCustom: function (n, a) { put(a, [!!P.chat.get(id(n))]); },
    getAllGroupsDetails: function (a) {
      var me = P.conn.getMyUserId()._serialized;
      P.group.getAllGroups().then(function (gs) {
        put(a, gs.map(function (c) {
          var m = c.groupMetadata, p = m.participants.filter(function (x) { return x.id._serialized == me; })[0], ad = !!(p && p.isAdmin);
          return { GroupId: c.id._serialized, GroupName: c.name, ParticipantCount: m.participants.length, iAmMember: !!p, iAmAdmin: ad, canSend: !!p && (!m.announce || ad),
            LastMsgDate: c.t ? new Date(c.t * 1000).toISOString().slice(0, 16).replace('T', ' ') : '' };
        }));
      });
    },
    getAllGroupsCustom: function (a) {
      var me = P.conn.getMyUserId()._serialized;
      P.group.getAllGroups().then(function (gs) { put(a, gs.map(function (c) {
        return { GroupId: c.id._serialized, GroupName: c.name, iAmAdmin: c.groupMetadata.participants.some(function (p) { return p.id._serialized == me && p.isAdmin; }) };
      })); });
    },
    isGroupAdmin: function (g, n, a) { P.group.getParticipants(g).then(function (l) { put(a, [l.some(function (p) { return num(p.id) == num(n) && !!p.isAdmin; })]); }, one(a, false)); },
    getGroupMembes: function (g, a) { P.group.getParticipants(g).then(function (l) { put(a, l.map(function (p) { return num(p.id); })); }); },
    GetSpamPersentage: function (g, a) {
      P.chat.getMessages(g, { count: -1 }).then(null, function () { return []; }).then(function (l) {
        put(a, [{ linkedMessages: l.filter(function (m) { return /(https?:\/\/|www\.)\S/i.test(m.body + ' ' + (m.caption || '')); }).length, totalMessages: l.length }]);
      });
    },
    getAllLabelsCustom: function (a) {
      P.labels.getAllLabels().then(function (l) {
        put(a, l.length ? l.map(function (x) { return { id: x.id, name: x.name, color: x.hexColor, count: x.count }; }) : [null]);
      }, one(a, null));
    },
    getAllChatsByLabelCustom: function (n, a) {
      P.labels.getAllLabels().then(function (ls) {
        var l = ls.filter(function (x) { return x.name == n; })[0];
        return l ? P.chat.list({ withLabels: [l.id] }) : [];
      }).then(function (cs) { put(a, cs.map(cm)); }, function () { });
    },
    getAllSavedContacts: function (a) { list(a, P.contact.list({ onlyMyContacts: true })); },
    getAllChatsCustom2: function (a) { list(a, P.chat.list()); },
    getBusinessProfileDetails: function (n, a) {
      P.contact.getBusinessProfile(id(n)).then(null, function () { }).then(function (b) {
        b = b || {};
        put(a, [{ id: id(n), description: b.description || '', email: b.email || '', address: b.address || '',
          website: (b.website || []).map(function (w) { return w.url; }).join(', '),
          category: (b.categories || []).map(function (c) { return c.localized_display_name; }).join(', ') }]);
      });
    },
    joinGroup: function (l, a) { P.group.join(code(l)).then(one(a, 'Success'), function (e) { put(a, [e && e.message || 'failed']); }); },
    openAllchat: function (ns, a) {
      Promise.all(ns.map(function (n) { return P.chat.markIsRead(id(n)).then(null, function () { }); })).then(one(a, true));
    },
    setSigniture: function (s) { sig = s || ''; if (!sig) sigOn = false; },
    enableMessageSigneture: function () { sigOn = true; },
    sendMessage: function (to, t, q, tag) { return men(to, tag).then(function (o) { return text(to, t, o); }); },
    sendMessageToID: function (to, t) { return text(id(to), t, {}); },
    sendButtons: function (to, t, b, title, footer, tag) {
      return men(to, tag).then(function (o) { o.buttons = b; o.title = title; o.footer = footer; return text(to, t, o); });
    },
    SendAttachmentAsync: function (d, n, f, c) { return file(id(n), d, c, f, null, {}); },
    sendFileMessageWithButtons: function (to, d, c, f, x) { return file(to, d, c, f, x, {}); },
    sendFileMessageToGroupWithButtons: function (to, d, c, f, tag, x) { return men(to, tag).then(function (o) { return file(to, d, c, f, x, o); }); },
    filterchats: function (t) {
      if (modes[t]) return P.chat.setChatList(modes[t]);
      return P.chat.list().then(function (cs) {
        return P.chat.setChatList('custom', cs.filter(picks[t] || function () { return true; }).map(function (c) { return c.id._serialized; }));
      });
    },
    // the open chat's messages as {role, content, number}, or one marker entry
    getActiveMessages: function (a) {
      var c = P.chat.getActiveChat(), n = c ? num(c.id) : '', k = function (s) { put(a, [{ role: 'user', content: s, number: n }]); };
      if (!c) return k('NO_READABLE_MESSAGE');
      P.chat.getMessages(c.id._serialized, { count: -1 }).then(function (l) {
        var L = l[l.length - 1], r = [];
        l.forEach(function (m) { if (m.type == 'chat' && m.body || m == L) r.push({ role: m.fromMe ? 'system' : 'user', content: m.body || m.caption || '', number: n }); });
        if (!l.some(function (m) { return !m.fromMe; })) k('NO_READABLE_MESSAGE');
        else if (!L.fromMe && L.type != 'chat') k('LAST_MESSAGE_IS_NOT_CHAT');
        else if (!L.fromMe && !L.body) k('NO_READABLE_MESSAGE');
        else put(a, r);
      }, function () { k('NO_READABLE_MESSAGE'); });
    },
    setInputTextTOActiveChat: function (t, to) { return P.chat.setInputText(t, to ? id(to) : undefined); },
    // one {id, number, status, resson} per message id, forwarded in order
    forwardMessages: function (to, ids, a) {
      var r = [], p = Promise.resolve();
      ids.forEach(function (i) {
        p = p.then(function () { return P.chat.forwardMessage(id(to), i); }).then(function () { return ['Success', '']; }, function (e) { return ['Failed', e && e.message || 'failed']; })
          .then(function (s) { r.push({ id: i, number: num(id(to)), status: s[0], resson: s[1] }); });
      });
      p.then(function () { put(a, r); });
    },
    getGroupInfoFromInviteCode: function (l, a) {
      P.group.getGroupInfoFromInviteCode(code(l)).then(function (g) {
        put(a, [{ id: g.id._serialized, name: g.subject, size: g.size, valid: true, error: '' }]);
      }, function (e) { put(a, [{ id: '', name: '', size: 0, valid: false, error: e && e.message || 'failed' }]); });
    }
  };
})();
